/*
 * Builds the target points for the drawing game from a texture and runs in the editor through the
 * Create Vectors context menu. Each pixel with alpha above 0.1 becomes a point unless an earlier
 * point lies within 3 pixels in x and within precision pixels in y. All points are then centred,
 * scaled and moved into world space through pictureSpace. PlayerDrawing reads the result and uses
 * precision again as a world distance.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class RasterToVec : MonoBehaviour {
    public Texture2D texture;
    public Vector2[] vectors;
    public Transform pictureSpace;
    public float precision = 5f;

    [ContextMenu("Create Vectors")]
    void RasterToVector() 
    {        
        vectors = new Vector2[0];        
        Color[] pixels = texture.GetPixels();
        int sizeX = texture.width;
        int sizeY = texture.height;
        for (int x = 0; x < sizeX - 1; x++)  //last pixel not included
        {
            for (int y = 0; y < sizeY - 1; y++)  //last pixel not included
            {
                // GetPixels returns one row after another, so pixel (x, y) sits at x + width * y.
                if (pixels[x + sizeX * y].a > 0.1f)
                {
                    //find near exists vectors
                    bool vector_is_near = false;
                    for (int i = 0; i < vectors.Length; i++)
                    {                
                        if (Mathf.Abs(vectors[i].x - x) < 3 &
                            Mathf.Abs(vectors[i].y - y) < precision)
                        {
                            vector_is_near = true;
                            break;
                        }
                    }
                    
                    if (vector_is_near == false)
                    {
                        Array.Resize(ref vectors, vectors.Length + 1);
                        int i = vectors.Length - 1;
                        vectors[i] = new Vector2(x, y);
                    }
                }
            }
        }


        // Example for a 256 by 256 texture: pixel (192, 128) minus the centre (128, 128) is (64,
        // 0), which scales by 0.016 to (1.024, 0) in pictureSpace local units.
        Vector2 center = new Vector2(sizeX, sizeY)/2f;

        //scale vectors
        float scale = 0.016f;

        //in world coordinates
        VectorsReplace(center, scale);        
    }

    //in picture space coordinates
    void VectorsReplace(Vector2 center, float scale)
    {
        for (int i = 0; i < vectors.Length; i++)
        {
            // TransformPoint returns a world position; storing it in a Vector2 keeps x and y and
            // drops z.
            vectors[i] = pictureSpace.transform.TransformPoint((vectors[i] - center) * scale);
        }
    }
}
