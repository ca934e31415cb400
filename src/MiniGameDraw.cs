/*
 * Scores the drawing mode by finish time: at or under perfectTime it gives MaxScore, and each
 * timeScale seconds over it removes a full MaxScore, e.g. 25 seconds with 20 and 10 gives half.
 * Start also requests a banner view.
 */
using UnityEngine;

public class MiniGameDraw : MiniGameBase {
	
	/// <summary>
	/// Hides the base field so instance returns this type; base.Start still sets
	/// MiniGameBase.instance.
	/// </summary>
	protected static new MiniGameDraw _instance ;
	public float timeScale = 10 ;
	public float perfectTime = 20 ;
	
	public static new MiniGameDraw instance {
		get {
			return _instance ;
		}
	}
	
	protected override void Start () {
		base.Start () ;
		_instance = this;		
		GameManager.Instance.RequestBannerView();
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
