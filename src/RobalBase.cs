/*
 * Shared base for segment components. It holds references to the owning Robal, its movement and
 * animation helpers, precomputed facing rotations, and small lookups for path pieces and
 * directions. Subclasses can override InitVariables, NodeReached, Replay and the empty StartMoving
 * and StopMoving. The Sample_ methods write poses straight onto the move and rotate transforms.
 */
using UnityEngine;

public class RobalBase : MonoBehaviour {

    protected Vector3 dirRotation = new Vector3(0, 90, 0);
    public Robal RobalMain;
    protected PathAsset path;
    protected RobalNodeState _state;
    public MovementAnimator moveAnimator;
    public RobalAnimation animationManager;

    protected Quaternion leftRotation;
    protected Quaternion rightRotation;
    protected Quaternion downRotation;
    protected Quaternion upRotation;
    protected bool replayOn;

    public Transform move_Transform;
    public Transform rotate_Transform;

    /// <summary>
    /// Builds multiples of 90 degrees about Y: right 0, down 90, left 180, up 270. The rotations
    /// are unset until this runs.
    /// </summary>
    protected virtual void InitVariables()
    {
        leftRotation = Quaternion.Euler(dirRotation * 2);
        rightRotation = Quaternion.Euler(dirRotation * 0);
        upRotation = Quaternion.Euler(dirRotation * 3);
        downRotation = Quaternion.Euler(dirRotation * 1);
    }

    public RobalNodeState State 
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
        }

    }
    protected BaseMove GetMove(int id)
    {
        return RobalMain.moveManager.GetMove(id);
    }
    /// <summary>
    /// Returns a multiplier for a path piece by name: the ramp gives 4, either tunnel piece gives
    /// 2, and any other name, null included, gives 1.
    /// </summary>
    protected float CalculateMulti( string name)
    {
        if (name == "rampa")
        {
            return 4;
        }
        else if (name == "tunel_up")
        {
            return 2;
        }
        else if (name == "tunel_down")
        {
            return 2;
        }

        return 1;
    }
    /// <summary>
    /// Going back to Default marks the segment as settled on its node; overrides can add more.
    /// </summary>
    public virtual void NodeReached()
    {
        State = RobalNodeState.Default;
    }

    /// <summary>
    /// Groups directions by axis, 0 for horizontal and 1 for vertical; None and any other value
    /// fall back to 0.
    /// </summary>
    protected int AnimationType(Direction direction)
    {
        if(direction == Direction.Right || direction == Direction.Left)
        {
            return 0;
        }
        else if(direction == Direction.Up || direction == Direction.Down)
        {
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// Returns the opposite direction; anything other than the four, such as None, maps to None.
    /// </summary>
    protected Direction InverseDirection(Direction direction)
    {
        if (direction == Direction.Left)
            return Direction.Right;

        if(direction == Direction.Right)
            return Direction.Left;
        if (direction == Direction.Up)
            return Direction.Down;
        if (direction == Direction.Down)
            return Direction.Up;

        return Direction.None;
    }
    public virtual void Replay(bool on)
    {
        replayOn = on;
    }

    public virtual void StartMoving()
    {

    }
    public virtual void StopMoving()
    {

    }

    /// <summary>
    /// The move variants set only position on move_Transform. The turn variants set position and
    /// rotation on rotate_Transform, which keeps travel and turning on separate transforms.
    /// </summary>
    public void Sample_Move(Vector3 localPos)
    {
        move_Transform.localPosition = localPos;
    }
    public void Sample_Move_2(Vector3 localPos)
    {
        move_Transform.localPosition = localPos;
    }


    public void Sample_Turn_Right_1(Vector3 localPos, Quaternion localRot)
    {
        rotate_Transform.localPosition = localPos;
        rotate_Transform.localRotation = localRot;
    }

    public void Sample_Turn_Right_2(Vector3 localPos, Quaternion localRot)
    {
        rotate_Transform.localPosition = localPos;
        rotate_Transform.localRotation = localRot;
    }

    public void Sample_Turn_Left_1(Vector3 localPos, Quaternion localRot)
    {
        rotate_Transform.localPosition = localPos;
        rotate_Transform.localRotation = localRot;
    }

    public void Sample_Turn_Left_2(Vector3 localPos, Quaternion localRot)
    {
        rotate_Transform.localPosition = localPos;
        rotate_Transform.localRotation = localRot;
    }

}
