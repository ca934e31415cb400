using UnityEngine;

public static partial class Scenes
{
	/// <summary>Seconds each movie plays before its end event (inspector timing, not in the code).</summary>
	public const float MOVIE_LENGTH = 8f;

	/// <summary>
	/// A movie scene: MovieScene with its camera (MainCamera, also the one TraceCollider traces while input
	/// is on), FADE_CAMERA and the fade, a full-screen tap area, the frame it scales, the key input and the
	/// sound system; the movie itself is an animation playing on its own whose end event reaches onEvent.
	/// Movie_4 (after the last level) goes back to the menu; the others go on to the level in sceneDetails.
	/// </summary>
	public static void Movie(int n)
	{
		Camera cam = Make<Camera>("MovieCamera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.orthographicSize = 15f;
		Camera fadeCam = Make<Camera>("FADE_CAMERA");
		fadeCam.enabled = false;
		Make<TraceCollider>("TraceCollider");

		AddSoundSystem(Make("SoundSystem"));

		MovieScene movie = Make<MovieScene>("MovieScene");
		Transform root = movie.transform;
		movie.keyManager = Make<InputKeyManager>("InputKeyManager", root);
		movie.fade = NewFade("Fade", root, fadeCam, 0.5f);
		// Clickable: MovieTap (skips).
		movie.backCollider = Area("MovieTap", root, new Vector3(0f, 0f, 5f), new Vector3(60f, 30f, 1f));
		movie.gameCameraData = new CameraData[] { new CameraData { camera = cam } };
		movie.ramkaObj = Make("Ramka", root);
		movie.returnToMenu = n == 4;

		GameObject film = Make("Movie_" + n, root);
		movie.onEvent = film.AddComponent<OnAnimationEvent>();
		Anim(film, Clip("movie_" + n, MOVIE_LENGTH, "OnEventInt")).playAutomatically = true;
	}
}
