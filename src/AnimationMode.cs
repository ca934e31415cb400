/// <summary>
/// How RobalAnimation.SyncIdleState applies the idle clip: played, or blended in.
/// </summary>
public enum AnimationMode
{
	Play,
	Blend
}
