/*
 * Draws the assigned PathAsset as gizmos while the object is selected. Each non-empty node gets a
 * sphere, and each open connection gets a white line half a tile long. Sphere positions come from
 * PathNode.Position, so this component's tileSize only sets the line length.
 */
using UnityEngine;

public class PathPreview : MonoBehaviour {

    public PathAsset pathAsset;
    public float tileSize;
    /// <summary>
    /// The offsets are built on the first draw after tileSize is nonzero. After that they keep that
    /// length even if tileSize changes.
    /// </summary>
    private Vector3 left = Vector3.zero;
    private Vector3 right = Vector3.zero;
    private Vector3 down = Vector3.zero;
    private Vector3 up = Vector3.zero;

    void OnDrawGizmosSelected() {
        if (pathAsset != null) {
            if (left == Vector3.zero)
                left = new Vector3(-tileSize * 0.5f, 0, 0);
            if (right == Vector3.zero)
                right = new Vector3(tileSize * 0.5f, 0, 0);
            if (down == Vector3.zero)
                down = new Vector3(0, 0, -tileSize * 0.5f);
            if (up == Vector3.zero)
                up = new Vector3(0, 0, +tileSize * 0.5f);

            Gizmos.color = Color.yellow;

            for (int i = 0; i < pathAsset.pathNode.Count; i++) {

                // Node
                Vector3 pos = pathAsset.pathNode[i].Position;

                if (!pathAsset.pathNode[i].emptyNode) {

                    Gizmos.color = Color.yellow;
                    
                    if (pathAsset.pathNode[i].Ball)
                        Gizmos.color = Color.blue;

                    if (pathAsset.pathNode[i].PowerUp)
                        Gizmos.color = Color.red;

                    // Checks run in order, so cyan for ice wins over red for power-ups, which wins
                    // over blue for balls.
                    if (pathAsset.pathNode[i].Ice)
                        Gizmos.color = Color.cyan;

                    Gizmos.DrawSphere(pos, 1);
                }

                Gizmos.color = Color.white;

                // Connections
                if (pathAsset.pathNode[i].connection[0]) {
                    Gizmos.DrawLine(pos, pos + left);
                } if (pathAsset.pathNode[i].connection[2]) {
                    Gizmos.DrawLine(pos, pos + right);
                } if (pathAsset.pathNode[i].connection[1]) {
                    // Up points along +z, while node rows advance along -z in PathNode.Position.
                    Gizmos.DrawLine(pos, pos + up);
                } if (pathAsset.pathNode[i].connection[3]) {
                    Gizmos.DrawLine(pos, pos + down);
                }

            }
        }
    }
}
