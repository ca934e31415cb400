using UnityEngine;
using Xunit;

public class ButtonClassTests
{
	int clicks;

	void BuildScene()
	{
		EngineLoop.Reset();

		// An orthographic camera at z -10 looking down +z; the screen centre sees the world origin.
		GameObject cameraObj = new GameObject("Camera");
		cameraObj.transform.position = new Vector3(0f, 0f, -10f);
		Camera cam = cameraObj.AddComponent<Camera>();

		TraceCollider trace = new GameObject("TraceCollider").AddComponent<TraceCollider>();
		CameraData data = new CameraData();
		data.camera = cam;
		trace.cameras = new CameraData[] { data };

		GameObject buttonObj = new GameObject("Button");
		BoxCollider box = buttonObj.AddComponent<BoxCollider>();
		box.size = new Vector3(2f, 2f, 1f);
		BroadcastCollider broadcast = buttonObj.AddComponent<BroadcastCollider>();
		ButtonClass button = buttonObj.AddComponent<ButtonClass>();
		button.broadcastCollider = new BroadcastCollider[] { broadcast };
		button.ButtonWasClicked += b => clicks++;

		EngineLoop.Step(0.02f);
	}

	static void Touch(Vector3 screenPosition, bool down)
	{
		Input.mousePosition = screenPosition;
		Input.SetMouseButton(0, down);
		EngineLoop.Step(0.02f);
	}

	static Vector3 OnButton
	{
		get { return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f); }
	}

	static Vector3 OffButton
	{
		get { return new Vector3(10f, 10f, 0f); }
	}

	[Fact]
	public void TouchReleasedOverButtonClicksOnce()
	{
		BuildScene();

		Touch(OnButton, true);
		Assert.Equal(0, clicks);
		Touch(OnButton, false);
		EngineLoop.Step(0.02f);

		Assert.Equal(1, clicks);
	}

	[Fact]
	public void TouchReleasedOffButtonDoesNotClick()
	{
		BuildScene();

		Touch(OnButton, true);
		Touch(OffButton, true);
		Touch(OffButton, false);
		EngineLoop.Step(0.02f);

		Assert.Equal(0, clicks);
	}
}
