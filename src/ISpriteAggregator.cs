/*
 * Interfaces for building and drawing sprites. Aggregators turn source textures into a packed
 * material and frames. Animatables step through time as linked list items. Meshes hold vertices,
 * UVs and colours. Packables expose anchor, colour and animation states. Containers manage child
 * and subject objects.
 */
using UnityEngine;

public interface ISpriteAggregator
{
    /// <summary>
    /// Converting between paths and GUIDs and loading assets are passed in as delegates rather than
    /// called directly.
    /// </summary>
    void Aggregate(PathFromGUIDDelegate guid2Path, LoadAssetDelegate load, GUIDFromPathDelegate path2Guid);

    Texture2D[] SourceTextures { get; }
    CSpriteFrame[] SpriteFrames { get; }

    Material GetPackedMaterial(out string errString);

    CSpriteFrame DefaultFrame { get; }

    void SetUVs(Rect uvs);

    GameObject gameObject { get; }

    bool DoNotTrimImages { get; }
}


public interface ISpriteAnimatable
{
    bool StepAnim(float time);

    /// <summary>
    /// prev and next have the same shape as IEZLinkedListItem's members, but this interface does
    /// not implement it.
    /// </summary>
    ISpriteAnimatable prev { get; set; }
    ISpriteAnimatable next { get; set; }
}

public interface ISpriteMesh
{
    SpriteRoot sprite { get; set; }

    Texture texture { get; }
    Material material { get; }

    Vector3[] vertices { get; }
    Vector2[] uvs { get; }
    Vector2[] uvs2 { get; }

    /// <summary>
    /// When true, the mesh also uses the uvs2 array.
    /// </summary>
    bool UseUV2 { get; set; }

    void Init();

    void UpdateVerts();
    void UpdateUVs();
    void UpdateColors(Color color);

    void Hide(bool tf);
    bool IsHidden();
}

public interface ISpritePackable
{        
    GameObject gameObject { get; }
    SpriteRoot.ANCHOR_METHOD Anchor { get; }
    Color Color { get; set; }

    TextureAnim[] States { get; set; }

    bool SupportsArbitraryAnimations { get; }
}

public interface IUIContainer : IEZDragDrop, IUIObject
{
	void AddChild(GameObject go);
	void RemoveChild(GameObject go);
	
	void AddSubject(GameObject go);
	void RemoveSubject(GameObject go);
	
}
