/*
 * Assigns the mesh inherited from SpriteTex to the object's MeshFilter when the object starts.
 */
using UnityEngine;

public class SpriteTextMeshFixer : SpriteTex
{
    void Start()
    {
        GetComponent<MeshFilter>().mesh = this.mesh;
    }
}
