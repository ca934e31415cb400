/*
 * Scores the timed mode like the drawing mode, with defaults 85 and 15: finishing in 91 seconds
 * gives (1 - 6/15) = 0.6 of MaxScore.
 */
using UnityEngine;

public class MiniGameTime : MiniGameBase {
	
	protected static new MiniGameTime _instance ;
	public float timeScale = 15 ;
	public float perfectTime = 85 ;
	
	public static new MiniGameTime instance {
		get {
			return _instance ;
		}
	}
	protected override void Start () {
		base.Start () ;
		_instance = this;
	}
	public override void Winscene ()
	{
		base.Winscene ();
		if( tStoper.GetVal > perfectTime ) {
			MiniSceneManager.Instance.resultPop.CountResult((int)((1-(tStoper.GetVal-perfectTime)/timeScale)*MaxScore));
		}
		else{
			MiniSceneManager.Instance.resultPop.CountResult(MaxScore);
		}
	}
}
