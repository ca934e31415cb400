/*
 * Steers a computer plane along the inherited waypoints list by turning toward a private target
 * transform. Start puts that target on the first checkpoint. Each frame, after the base Update, AI
 * turns toward the target and moves it aside when a capsule probe ahead hits layersAvoid.
 * PenaltyWaypoints drops each checkpoint the plane passes within 1 unit of, and pulls the target
 * back after a detour.
 */
using UnityEngine;
public class Ai : AirPlane {

    /// <summary>
    /// Steering target: the current checkpoint, or a point 3 units off the plane while avoiding is
    /// true.
    /// </summary>
    protected Transform waypoint;

    public GameObject rndr;

    public LayerMask layersAvoid;

    protected float colliderRadius;

    protected bool avoiding;

    private Ray[] rays = new Ray[0];
    protected override void Start() {
        base.Start();

        // Needs at least one checkpoint in waypoints and an attached SphereCollider, whose radius
        // sets the width of the probes in AI.
        GameObject wp = new GameObject("target");
        waypoint = wp.transform;
        waypoint.transform.position = waypoints[0].transform.position;

        colliderRadius = GetComponent<SphereCollider>().radius;

    }

    protected override void Update() {
        base.Update();

        AI();
    }

    protected override void PenaltyWaypoints() {

        if (waypoints.Count > 0) {
            // A detour ends once the target is farther from the checkpoint than the plane is.
            // Checkpoint (10,0), plane (4,0) and target (0,5) give 11.2 > 6, so the target snaps
            // back.
            if (Vector3.Distance(waypoints[0].transform.position, this.waypoint.position) > (Vector3.Distance(waypoints[0].transform.position, this.transform.position))) {
                avoiding = false;
                this.waypoint.position = waypoints[0].transform.position;

            }
            if (waypoints.Count == 1) {

                if (waypoints[0].CheckpointLineDist(transform.position) < 1.0f) {
                    waypoints.RemoveAt(0);
                    MiniGameRace.instance.AddPlayerScore();

                }



            }
            else {
                if (waypoints.Count > 1) {

                    if ((waypoints[0].CheckpointLineDist(transform.position) < 1.0f)) {
                        waypoints.RemoveAt(0);
                        waypoint.position = waypoints[0].transform.position;
                        avoiding = false;


                    }

                }
            }


        }

    }

    void AI() {

        if (waypoints.Count == 0) {
            return;
        }

        Vector3 pos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        Vector3 targ = new Vector3(waypoint.position.x, waypoint.position.y, waypoint.position.z);

        // Heading is in degrees clockwise from +y. A target straight above gives atan2(10,0) = 90,
        // and 90 + 270 = 360, direction (0,1); a target to the right gives 450, direction (1,0).
        Vector2 dif = new Vector2(pos.x - targ.x, targ.y - pos.y);
        float desired_angle = Mathf.Atan2(dif.y, dif.x) * 180.0f / Mathf.PI + 270.0f;


        if (!avoiding) {
            float rad = Mathf.Deg2Rad * (desired_angle);
            Vector3 dir = new Vector3(Mathf.Sin(rad), Mathf.Cos(rad), 0.0f);

            // If the 8 units ahead are blocked, this tries offsets 0, +10, -10 and so on up to
            // ±160. The target moves 3 units along the first clear direction, and if none is clear
            // nothing changes. The turn below still uses the old heading, so a detour steers from
            // the next frame.
            if (Physics.CheckCapsule(pos, pos + dir.normalized * 8, colliderRadius, layersAvoid.value)) {
                for (int i = 0; i <= 160; i += 10) {
                    rad = Mathf.Deg2Rad * (desired_angle + i);
                    dir = new Vector3(Mathf.Sin(rad), Mathf.Cos(rad), 0);

                    if (!Physics.CheckCapsule(pos, pos + dir.normalized * 8, colliderRadius, layersAvoid.value)) {
                        waypoint.position = pos + dir.normalized * 3;
                        avoiding = true;
                        break;
                    }

                    rad = Mathf.Deg2Rad * (desired_angle - i);
                    dir = new Vector3(Mathf.Sin(rad), Mathf.Cos(rad), 0);

                    if (!Physics.CheckCapsule(pos, pos + dir.normalized * 8, colliderRadius, layersAvoid.value)) {
                        waypoint.position = pos + dir.normalized * 3;
                        avoiding = true;
                        break;
                    }

                }
            }
        }


        // Wraps the error into (-180, 180]: desired 10 with angle 350 gives 20, a right turn;
        // desired 350 with angle 10 gives -20, a left turn. Between 1 and 5 degrees, FlyStraight
        // and a turn both run.
        float dif_angle = Mathf.Repeat(desired_angle - angle, 360);
        if (dif_angle > 180.0f) {
            dif_angle -= 360.0f;
        }

        if (Mathf.Abs(dif_angle) < 5.0f) {

            FlyStraight();



        }

        if (dif_angle > 1) {
            TurnRight(1.0f, 55.0f);
        }
        if (dif_angle < -1) {
            TurnLeft(1.0f, 55.0f);
        }

    }

    bool AvoidSides() {
        RaycastHit hit;
        hit = new RaycastHit();




        var ray = new Ray(transform.position, -pivot_z.right);

        hit = new RaycastHit();


        Physics.Raycast(ray, out hit, 2.0f);

        if (hit.collider != null) {
            TurnRight(1, 55);
            return true;
        }

        ray = new Ray(transform.position, pivot_z.right);
        hit = new RaycastHit();


        Physics.Raycast(ray, out hit, 2.0f);

        if (hit.collider != null) {
            TurnLeft(1, 55);
            return true;
        }

        return false;
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.black;
        for (int i = 0; i < rays.Length - 1; i++) {
            Gizmos.DrawRay(rays[i]);
        }
    }
}
