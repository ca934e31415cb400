using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// One frame of a SpriteAsset atlas, read from a TexturePacker "JSON hash" entry (see
/// SpriteAsset.Reimport). Rects are in atlas/source pixels with y measured from the top, as in
/// the file; a rotated frame is stored in the atlas turned 90° clockwise, its rect giving the
/// unrotated size.
/// </summary>
[Serializable]
public class SpriteAssetFrame
{
	public string name;
	
	// Where the frame is in the atlas.
	public Rect textureRect;
	
	// Where the trimmed frame sits inside its source image.
	public Rect spriteSouceUvRect;
	
	public Vector2 sourceSize;
	
	public bool rotated;
	
	// Texture coordinates of the quad corners: top-left, top-right, bottom-right, bottom-left.
	public Vector2[] uvRect;
	
	// For the data loader and Instantiate, which fill the fields themselves.
	private SpriteAssetFrame()
	{
	}
	
	/// <summary>
	/// Takes the values as cut from the file, e.g. frame = { "x" : 1119, "y" : 504, "w" : 277, "h" : 189 },
	/// rotated = false, sourceSize = { "w" : 283, "h" : 214 }. A malformed value throws.
	/// </summary>
	public SpriteAssetFrame(string name, string frame, string rotated, string trimmed, string spriteSourceSize, string sourceSize)
	{
		this.name = name;
		this.textureRect = ReadRect(frame);
		this.rotated = bool.Parse(rotated.Trim());
		this.spriteSouceUvRect = ReadRect(spriteSourceSize);
		this.sourceSize = new Vector2(ReadValue(sourceSize, "w"), ReadValue(sourceSize, "h"));
	}
	
	static Rect ReadRect(string text)
	{
		return new Rect(ReadValue(text, "x"), ReadValue(text, "y"), ReadValue(text, "w"), ReadValue(text, "h"));
	}
	
	// Reads the number after "key" : in text.
	static float ReadValue(string text, string key)
	{
		int start = text.IndexOf(':', text.IndexOf("\"" + key + "\"")) + 1;
		int end = text.IndexOfAny(new char[]{',', '}'}, start);
		return float.Parse(text.Substring(start, end - start).Trim(), CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// Turns textureRect into UVs of a texture of the given size, flipping y (UV origin is the
	/// bottom-left).
	/// </summary>
	public void RecalculateUVRect(int textureWidth, int textureHeight)
	{
		// A rotated frame fills height × width pixels in the atlas.
		float w = rotated ? textureRect.height : textureRect.width;
		float h = rotated ? textureRect.width : textureRect.height;
		
		float left = textureRect.x / textureWidth;
		float right = (textureRect.x + w) / textureWidth;
		float top = 1f - textureRect.y / textureHeight;
		float bottom = 1f - (textureRect.y + h) / textureHeight;
		
		if (rotated)
		{
			// Turned clockwise: the frame's top-left corner lies at the atlas region's top-right.
			uvRect = new Vector2[]
			{
				new Vector2(right, top),
				new Vector2(right, bottom),
				new Vector2(left, bottom),
				new Vector2(left, top),
			};
		}
		else
		{
			uvRect = new Vector2[]
			{
				new Vector2(left, top),
				new Vector2(right, top),
				new Vector2(right, bottom),
				new Vector2(left, bottom),
			};
		}
	}
}
