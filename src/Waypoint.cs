/*
 * A gate between two posts, p1 and p2, with distance checks that PlayerBase and PlayerTime use to
 * tell whether the plane went through the gate or around it. ProjectPointLine finds the nearest
 * point on a segment, and each check returns the distance from the given point to that nearest
 * point.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{
    public Transform p1;
    public Transform p2;

    public float CheckpointP1(Vector3 point)
    {
        // The segment runs 1000 units outward from p1, away from p2, so the result is the distance
        // to the area beyond that post.
        return Vector3.Magnitude(ProjectPointLine(point, p1.transform.position, (p1.transform.position + (p1.transform.position - p2.transform.position).normalized * 1000f)) - point);
    }
    public float CheckpointP2(Vector3 point)
    {
        return Vector3.Magnitude(ProjectPointLine(point, p2.transform.position, (p2.transform.position + (p2.transform.position - p1.transform.position).normalized * 1000f)) - point);
    }

    public float CheckpointLineDist(Vector3 point)
    {
        return Vector3.Magnitude(Waypoint.ProjectPointLine(point, p1.transform.position, p2.transform.position) - point);
    }

    public static Vector3 ProjectPointLine(Vector3 point, Vector3 lineStart, Vector3 lineEnd)
    {
        Vector3 pointVector = point - lineStart;
        Vector3 lineVector = lineEnd - lineStart;
        float lineLength = lineVector.magnitude;
        Vector3 lineDirection = lineVector;
        // For a segment too short to normalize, the clamp range is about zero, so the result is
        // about lineStart.
        if (lineLength > 1.000000e-006f)
        {
            lineDirection /= lineLength;
        }
        // Example: start (0,0,0), end (10,0,0) and point (4,3,0) give a projection of 4 and the
        // point (4,0,0), which is 3 away; a point behind the start clamps to lineStart.
        float closestPointLength = Mathf.Clamp(Vector3.Dot(lineDirection, pointVector), 0.0f, lineLength);
        return lineStart + lineDirection * closestPointLength;
    }
}
