/*
 * Turns the device accelerometer into input. Reading InputDirection converts the current tilt into
 * one of four directions, while Update sends a horizontal speed to ChangedDirection listeners
 * whenever a mini game is running.
 */
using UnityEngine;

public class GyroControl :  BaseControl {
	public float sensitive = 0.1f;

    

	public override void EnableInput() {
		base.EnableInput();
	}
	
	public override void DisableInput() {
		base.DisableInput();
	}

    /// <summary>
    /// The getter samples the sensor again on every read, so the stored value is only as fresh as
    /// the last read.
    /// </summary>
    public override Direction InputDirection
    {
        get
        {
            GyroDirection();
            return inputDirection;
        }
        set
        {
            inputDirection = value;
        }
    }

    public override void ResetControl()
    {
        base.ResetControl();
    }

    /// <summary>
    /// The stronger of the two tilt axes wins, and it must exceed sensitive; for example,
    /// acceleration (0.3, -0.05) gives Right, while (0.05, 0.08) gives None.
    /// </summary>
    private void GyroDirection()
    {
        Vector3 dir = Vector3.zero;
        dir.y = Input.acceleration.y;
        dir.x = Input.acceleration.x;

        // clamp acceleration vector to the unit sphere
        if (dir.sqrMagnitude > 1)
            dir.Normalize();

        if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
        {
            if (Mathf.Abs(dir.x) > sensitive)
            {
                if (dir.x > 0)
                    inputDirection = Direction.Right;
                else
                    inputDirection = Direction.Left;
            }
            else
                inputDirection = Direction.None;
        }
        else
        {
            if (Mathf.Abs(dir.y) > sensitive)
            {
                if (dir.y > 0)
                    inputDirection = Direction.Up;
                else
                    inputDirection = Direction.Down;
            }
            else
                inputDirection = Direction.None;
        }
    }

	protected override void Update() {
		base.Update();
        if (MiniGameBase.instance != null)
        {
            Vector3 dir = Vector3.zero;
            dir = Input.acceleration;
            if (dir.sqrMagnitude > 1)
                dir.Normalize();
            // Rescaling to length 2 makes x depend only on the direction of tilt: acceleration
            // (0.5, 0, -0.866) becomes (1, 0, -1.73), so listeners get an x of 55.
            dir = dir.normalized * 2.0f;
            if (Mathf.Abs(dir.x) > sensitive)
                OnInputDir(new Vector2(dir.x * 55, 0));
            else
                OnInputDir(Vector2.zero);
        }
	}
}
