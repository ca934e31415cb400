using UnityEngine;

/// <summary>
/// Shows one frame of a SpriteAsset atlas on a four-vertex quad (0 top-left, 1 top-right,
/// 2 bottom-right, 3 bottom-left) in its MeshFilter, drawn by its MeshRenderer; both are added
/// when missing. SpriteAsset.CreateSpriteObject builds the first mesh; the ChangeFrame calls
/// switch frames afterwards.
/// </summary>
public class SpriteTex : MonoBehaviour
{
	public SpriteAsset spriteAsset;
	public SpriteAssetFrame frame;
	
	// -1 for none; ChangeFrame(idx, ...) ignores the index already shown, so callers set -1 to redraw.
	public int frameIdx = -1;
	public float sizePercent = 1f;
	
	public Vector3[] meshVertices = new Vector3[4];
	public Vector2[] meshUvs = new Vector2[4];
	
	protected Mesh mesh;
	
	static readonly int[] triangles = new int[]
	{
		0, 1, 2,
		2, 3, 0,
	};
	
	void Awake()
	{
		if (GetComponent<MeshFilter>() == null)
			gameObject.AddComponent<MeshFilter>();
		if (GetComponent<MeshRenderer>() == null)
			gameObject.AddComponent<MeshRenderer>();
		
		Wake();
	}
	
	/// <summary>
	/// Takes the MeshFilter's mesh as the one to draw into; makes a quad from meshVertices and
	/// meshUvs when the filter has none.
	/// </summary>
	public void Wake()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if (meshFilter.sharedMesh == null)
		{
			Mesh quad = new Mesh();
			quad.vertices = meshVertices;
			quad.triangles = triangles;
			quad.uv = quad.uv2 = meshUvs;
			meshFilter.mesh = quad;
		}
		mesh = meshFilter.mesh;
	}
	
	/// <summary>
	/// Writes the current frame into the mesh.
	/// </summary>
	public void ChangeFrame()
	{
		for (int i = 0; i < frame.uvRect.Length; ++i)
		{
			meshUvs[i] = frame.uvRect[i];
		}
		
		if (mesh == null)
			Wake();
		mesh.vertices = meshVertices;
		mesh.uv = mesh.uv2 = meshUvs;
		mesh.RecalculateBounds();
	}
	
	/// <summary>
	/// Switches to frame idx of spriteAsset, keeping the quad's size; updateMesh writes it into the
	/// mesh now (otherwise ChangeFrame() does). Does nothing for the frame already shown.
	/// </summary>
	public void ChangeFrame(int idx, bool updateMesh)
	{
		SetFrame(idx, updateMesh, false);
	}
	
	/// <summary>
	/// As ChangeFrame(idx, updateMesh) for the frame of that name; resize also sizes the quad to the
	/// new frame (its atlas rect × sizePercent).
	/// </summary>
	public void ChangeFrameByName(string name, bool updateMesh, bool resize = false)
	{
		SetFrame(spriteAsset.FindSpriteIndexByName(name), updateMesh, resize);
	}
	
	void SetFrame(int idx, bool updateMesh, bool resize)
	{
		if (idx == frameIdx)
			return;
		
		frameIdx = idx;
		frame = spriteAsset.frames[idx];
		
		if (resize)
		{
			// As SpriteAsset.CreateSpriteObject builds it.
			float halfWidth = frame.textureRect.width / 2 * sizePercent;
			float halfHeight = frame.textureRect.height / 2 * sizePercent;
			meshVertices[0] = new Vector3(-halfWidth,  halfHeight, 0f);
			meshVertices[1] = new Vector3( halfWidth,  halfHeight, 0f);
			meshVertices[2] = new Vector3( halfWidth, -halfHeight, 0f);
			meshVertices[3] = new Vector3(-halfWidth, -halfHeight, 0f);
		}
		
		if (updateMesh)
			ChangeFrame();
	}
}
