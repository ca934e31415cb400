/*
 * When it starts, moves this object to one screen edge, assuming a view 30 units tall whose width
 * is 30 times the main camera's aspect.
 */
using UnityEngine;

public class SnapToEdge : MonoBehaviour {

	public Direction edge;
	public Vector3 offset;
	
	// Use this for initialization
	void Start ()
	{
		Vector2 screenSize = new Vector2(30 * Camera.main.aspect, 30);
		
		// For example, a 16:9 camera gives a width of 53.33, so Left sets x to -26.67 plus
		// offset.x; wider aspects are clamped to this width.
		screenSize.x = Mathf.Clamp(screenSize.x, 0, 53.333f);
		
		if(edge == Direction.Left) {
			transform.position = new Vector3(-screenSize.x * 0.5f + offset.x, transform.position.y + offset.y, transform.position.z + offset.z);
			
		} else if (edge == Direction.Right) {
			transform.position = new Vector3(screenSize.x * 0.5f - offset.x,	transform.position.y + offset.y, transform.position.z + offset.z);
			
		} else if (edge == Direction.Up) {
			// Up sets y to -15 plus offset.y and Down sets it to 15 minus offset.y; Left and Right
			// shift y from its current value.
			transform.position = new Vector3(transform.position.x + offset.x, -screenSize.y * 0.5f + offset.y, transform.position.z + offset.z);
			
		} else if (edge == Direction.Down) {
			transform.position = new Vector3(transform.position.x + offset.x, screenSize.y * 0.5f - offset.y,	transform.position.z + offset.z);
		}
	}
}
