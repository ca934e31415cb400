/*
 * Holds a texture atlas and the list of its frames, read from a text description, and builds quad
 * sprites from those frames. ImportAtlas stores the names, texture and material, then calls
 * Reimport. Reimport parses the description file and turns each entry into a SpriteAssetFrame with
 * UVs computed from the texture size. It also checks that all frames share one source size.
 * CreateSpriteObject uses one frame to build a child GameObject with a SpriteTex and a mesh.
 * Reimport catches and logs every exception, so a bad file leaves frames empty or partly filled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

[Serializable]
public class SpriteAsset : ScriptableObject
{
	public string designation;
	/// <summary>
	/// Joined directly with designation and ".txt", so it needs a trailing separator, e.g.
	/// "Assets/Atlas/" + "hero" + ".txt".
	/// </summary>
	public string path;
	
	public Texture2D texture;
	public Material material;
	
	public TextAsset description;
	
	public List<SpriteAssetFrame> frames;
	
	public List<SpriteAssetEvent> events;
	/// <summary>
	/// The source size every frame shares; zero when there are no frames.
	/// </summary>
	public Vector2 commonSize;
	
	//local common start
#region local
		
	static char[] plChars = {'ą', 'ć', 'ę', 'ł', 'ń', 'ó', 'ś', 'ź', 'ż', 'Ą', 'Ć', 'Ę', 'Ł', 'Ń', 'Ó', 'Ś', 'Ź', 'Ż'};
	/// <summary>
	/// Parallel to plChars: a letter's index there selects its replacement here, so both arrays
	/// must keep the same length.
	/// </summary>
	static char[] engChars = {'a', 'c', 'e', 'l', 'n', 'o', 's', 'z', 'z', 'A', 'C', 'E', 'L', 'N', 'O', 'S', 'Z', 'Z'};
	
#endregion
//local common end

	public void ImportAtlas(string name, string path, TextAsset description, Texture2D texture, Material material)
	{
		this.designation = name;
		this.path = path;
		this.description = description;
		
		this.texture = texture;
		this.material = material;
		this.material.mainTexture = texture;
		
		// Reimport reads the file at path and designation on disk; description is only stored.
		Reimport();
	}
	
	public void CreateSpriteObject(int frameIdx, float sizePercent, Transform parent)
	{
		GameObject go = new GameObject(frames[frameIdx].name);
		
		//unity related
		Transform t = go.transform;
		t.parent = parent;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		
			Vector3 p = Vector3.zero;
			// Places the object where the trimmed frame sits inside its source image, with y
			// flipped upward. For example, xMin 0, width 283, sourceSize.y 214, yMin 12 and height
			// 189 give (141.5, 107.5) before sizePercent scales it.
			p.x = frames[frameIdx].spriteSouceUvRect.xMin + frames[frameIdx].spriteSouceUvRect.width/2;
			p.y = frames[frameIdx].sourceSize.y - frames[frameIdx].spriteSouceUvRect.yMin - frames[frameIdx].spriteSouceUvRect.height/2;
			p *= sizePercent;
			t.localPosition = p;
		
		SpriteTex sprite = go.AddComponent(typeof(SpriteTex)) as SpriteTex;
		sprite.spriteAsset = this;
		sprite.frame = frames[frameIdx];
		sprite.frameIdx = frameIdx;
		sprite.sizePercent = sizePercent;
		
		//create frame
		Mesh mesh = new Mesh();
		
		Rect textureRect = frames[frameIdx].textureRect;
		//XY
		Vector3[] vertices = new Vector3[]
		{
			new Vector3(-textureRect.width/2,  textureRect.height/2, 0.0f),
			new Vector3( textureRect.width/2,  textureRect.height/2, 0.0f),
			new Vector3( textureRect.width/2, -textureRect.height/2, 0.0f),
			new Vector3(-textureRect.width/2, -textureRect.height/2, 0.0f),
		};
		
		// The quad is the size of textureRect, centred on the origin and scaled like the position.
		for (int i = 0; i < vertices.Length; i++)
		{
			vertices[i] *= sizePercent;
		}
		
		//0 - lewy gorny
		//1 - prawy gorny
		//2 - prawy dolny
		//3 - lewy dolny
		
		int[] frameTriangles = new int[]
		{
			0, 1, 2,
			2, 3, 0,
		};
		
		//set mesh
		for (int i = 0; i < vertices.Length; ++i)
		{
			// The mesh is built from SpriteTex's own arrays, which must hold four vertices and at
			// least as many UVs as uvRect.
			sprite.meshVertices[i] = vertices[i];
		}

		for (int i = 0; i < frames[frameIdx].uvRect.Length; ++i)
		{
			sprite.meshUvs[i] = frames[frameIdx].uvRect[i];
		}
		
		mesh.vertices = sprite.meshVertices;
		mesh.triangles = frameTriangles;
		// All UV channels share the same coordinates.
		mesh.uv = mesh.uv2 = mesh.uv1 = sprite.meshUvs;
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();
		
		(go.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = mesh;
		(go.GetComponent(typeof(MeshRenderer)) as MeshRenderer).material = material;

		sprite.Wake();
	}

	/// <summary>
	/// Exact, case-sensitive comparison; returns the first matching index or -1.
	/// </summary>
	public int FindSpriteIndexByName(string name)
	{
		for (int i = 0; i < frames.Count; ++i)
		{
			if (frames[i].name.Equals(name))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Each run of whitespace becomes one underscore, Polish letters become plain ones, and ".png"
	/// or ".PNG" is removed, e.g. "żółty  kot.png" becomes "zolty_kot".
	/// </summary>
	public static string ParseFrameName(string name)
	{
		StringBuilder sb = new StringBuilder();
		bool lastWhiteSpace = false;
		for (int i = 0; i < name.Length; ++i)
		{
			if (Char.IsWhiteSpace(name[i]))
			{
				if (!lastWhiteSpace)
				{
					sb.Append('_');
					lastWhiteSpace = true;
				}
				continue;
			}
			int plIdx = Array.IndexOf(plChars, name[i]);
			if (plIdx >= 0)
			{
				sb.Append(engChars[plIdx]);
			}
			else
			{
				sb.Append(name[i]);
			}
			lastWhiteSpace = false;
		}
		return sb.ToString().Replace(".png", String.Empty).Replace(".PNG", String.Empty);
	}
	
	public void Reimport()
	{
		try
		{
			Dictionary<int, List<string>> vars = new Dictionary<int, List<string>>();
			
			// The description is read as Windows-1250 text.
			using (System.IO.StreamReader reader = new System.IO.StreamReader(path + designation + ".txt", Encoding.GetEncoding(1250)))
			{
				string sLine = "";
				 //oczekiwany plik wygląda następująco

			    //"fai_11.png" : {
			    //"frame" : { "x" : 1119, "y" : 504, "w" : 277, "h" : 189 },
			    //"rotated" : false,
			    //"trimmed" : true,
			    //"spriteSourceSize" : { "x" : 0, "y" : 12, "w" : 283, "h" : 214 },
			    //"sourceSize" : { "w" : 283, "h" : 214 }
			    //},
				
				while (sLine != null)
				{
			    	sLine = reader.ReadLine();
	
					if(String.IsNullOrEmpty(sLine))
						continue;
					
				    // A line starting with a quote opens an entry whose first item is the text
				    // inside the quotes. Each later line containing ": " adds what follows it,
				    // with commas trimmed, so the frame line yields { "x" : 1119, "y" : 504, "w" :
				    // 277, "h" : 189 }.
				    if (sLine.StartsWith("\"")) 
				    {
				    	vars.Add(vars.Count, new List<string>());
				        vars[vars.Count-1].Add(sLine.Substring(1, sLine.LastIndexOf("\"") - 1)); //1-2
				        // An entry ends only at a line that is exactly "},"; otherwise reading
				        // continues into the following lines or to the end of the file.
				        while ((sLine = reader.ReadLine()) != null && !sLine.Equals("},"))
				        {
				        	if (sLine.Contains(": "))
				        		vars[vars.Count-1].Add(sLine.Substring(sLine.IndexOf(": ") + 2).Trim(new char[]{','}));
				 		}
				    }
				}
			}
			
			if (frames == null)
				frames = new List<SpriteAssetFrame>();
			else
				frames.Clear();

			for (int i = 0; i < vars.Count; ++i)
			{
				vars[i][0] = SpriteAsset.ParseFrameName(vars[i][0]);
				 
				// Each entry needs at least six items, the name plus five values; fewer throw, and
				// the catch below logs it.
				frames.Add(new SpriteAssetFrame(vars[i][0], vars[i][1], vars[i][2], vars[i][3], vars[i][4], vars[i][5]));
				frames[i].RecalculateUVRect(texture.width, texture.height);
			}
			
			commonSize = Vector2.zero;
			if (frames.Count == 0)
			{
				return ;
			}
			// A frame with a different size throws and is logged, leaving commonSize at the first
			// frame's size.
			commonSize = frames[0].sourceSize;
			for (int i = 1; i < frames.Count; ++i)
			{
				if (!commonSize.Equals(frames[i].sourceSize))
				{
					throw new UnityException("Different frame sizes! DO NOT USE \"INNER PADDING\" AND \"EXTRUDE\"!");					
				}
			}
		}
		catch (Exception e)
		{
			if (DebugType.Exception) Debug.Log(("[SpriteAsset] " + e));
		}
		// Runs even after a caught exception.
		FindSpriteObjects();
	}
	
	private void FindSpriteObjects()
	{
		SpriteTex[] sprites = FindObjectsOfType(typeof(SpriteTex)) as SpriteTex[];
		for (int i = 0; i < sprites.Length; ++i)
		{
		}
	}
}
