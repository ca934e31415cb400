/*
 * Serializable containers for map data: a layer keeps its name, size and a flat array of tile ids,
 * and a tileset keeps its atlas name and size, tile size, offsets and optional tiles with named
 * string properties. The constructors copy their arguments straight into the public fields without
 * checking them.
 */
using UnityEngine;

[System.Serializable]
public class MapLayer {

	public string layer_name;
	
	public int layer_width;
	public int layer_height;
	
	/// <summary>
	/// The array passed to the constructor is stored by reference, and its length is not checked
	/// against width times height.
	/// </summary>
	public int[] tilesId;
	
	public MapLayer (string name, int width, int height, int[] data)
	{
		layer_name = name;
		
		layer_width = width;
		layer_height = height;
		
		tilesId = data;
	}
}

[System.Serializable]
public class MapTileSet {

	public int firstgid;
	public string atlas_name;
	
	public int atlas_width;
	public int atlas_height;
	
	public int tile_width;
	public int tile_height;
	
	/// <summary>
	/// Filled from the constructors' x and y parameters.
	/// </summary>
	public int x_offset, y_offset;
	
	[System.Serializable]
	public class Tile {
		
		[System.Serializable]
		public class TileProperty {
			public string name;
			public string _value;
		}
		
		public int id;
		
		public TileProperty[] property;
		
		/// <summary>
		/// Leaves property null, so code that reads tile properties must handle a tile with no
		/// property array.
		/// </summary>
		public Tile(int id)
		{
			this.id = id;
			this.property = null;
		}
		
		public Tile(int id, TileProperty[] property)
		{
			this.id = id;
			this.property = property;
		}
	}
	
	/// <summary>
	/// Null after the eight-argument constructor; only the nine-argument constructor sets it.
	/// </summary>
	public Tile[] tile;

	public MapTileSet (int firstgid, string atlas_name, int atlas_width, int atlas_height,
		int tile_width, int tile_height, int x, int y)
	{
		this.firstgid = firstgid;
		
		this.atlas_name = atlas_name;
		
		this.atlas_width = atlas_width;
		this.atlas_height = atlas_height;
		
		this.tile_width = tile_width;
		this.tile_height = tile_height;
		
		this.x_offset = x;
		this.y_offset = y;
		
		this.tile = null;
	}
	
	public MapTileSet (int firstgid, string atlas_name, int atlas_width, int atlas_height,
		int tile_width, int tile_height, int x, int y, Tile[] tile)
	{
		this.firstgid = firstgid;
		
		this.atlas_name = atlas_name;
		
		this.atlas_width = atlas_width;
		this.atlas_height = atlas_height;
		
		this.tile_width = tile_width;
		this.tile_height = tile_height;
		
		this.x_offset = x;
		this.y_offset = y;
		
		this.tile = tile;
	}
}
