/*
 * On each physics step, makes up to objectCount random clones of original in a square around the
 * camera's target position and starts their animation.
 */
using UnityEngine;

public class InstantiateObject : MonoBehaviour
{
    public BackgroundMove backgroundMove;
    public GameObject original;

    Vector2 bounds;

    public int size;
    public int objectCount;
    public float chance;

    void FixedUpdate()
    {
        Vector3 cameraPosition = backgroundMove.GameCamera.TargetPosition;
        // Lower corner of a square of side 2*size centered on the camera target's x and z.
        bounds = new Vector2(cameraPosition.x - size, cameraPosition.z - size);
        for (int i = 0; i < objectCount; i++)
        {
            // Each try spawns independently with probability chance, so a chance of 1 spawns
            // objectCount clones per step.
            if (Random.value <= chance)
            {
                GameObject newObject = Instantiate(original) as GameObject;    
                float x = Random.Range(bounds.x, bounds.x + (size * 2));
                float y = Random.Range(bounds.y, bounds.y + (size * 2));

                newObject.transform.parent = original.transform.parent.transform;
                newObject.transform.localRotation = Quaternion.identity;
                // The target's z range becomes the clone's world y, and world z is set to 0.
                newObject.transform.position = new Vector3(x, y, 0);

                float zOffset = Random.Range(-1f, 1f);

                // Local depth is the original's local z plus a random offset in -1..1, which gives
                // clones slightly different depths.
                newObject.transform.localPosition = new Vector3(newObject.transform.localPosition.x, newObject.transform.localPosition.y, original.transform.localPosition.z + zOffset);
                newObject.GetComponent<BabelInstantiate>().PlayAnimation();
            }
        }


    }
}
