using UnityEngine;
using System.Collections;

/// <summary>
/// The floating score label of a worm level: when a ball is eaten it pops up over the ball with the
/// new score and goes again after showTime seconds of game time.
/// </summary>
public class CounterTextShow : MonoBehaviour
{
	public SpriteText counterText;
	/// <summary>
	/// From the ball to the label, in world units.
	/// </summary>
	public Vector3 offset = new Vector3(0f, 5f, 0f);
	public float showTime = 0.8f;
	
	private void Start()
	{
		counterText.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// MovementManager calls this with the score after a ball and the ball's position.
	/// </summary>
	public void ShowCounter(int score, Vector3 position)
	{
		counterText.Text = score.ToString();
		transform.position = position + offset;
		counterText.gameObject.SetActive(true);
		
		// A new ball restarts the time the label stays.
		StopCoroutine("HideCounter");
		StartCoroutine("HideCounter");
	}
	
	/// <summary>
	/// After a rewind (Robal) or a restart (GameUI): the label takes the score the level is back at
	/// and is hidden until the next ball.
	/// </summary>
	public void Refresh(int score)
	{
		StopCoroutine("HideCounter");
		counterText.Text = score.ToString();
		counterText.gameObject.SetActive(false);
	}
	
	private IEnumerator HideCounter()
	{
		yield return new WaitForSeconds(showTime);
		counterText.gameObject.SetActive(false);
	}
}
