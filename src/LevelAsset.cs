/*
 * Holds one level's data as a Unity asset: its name, map size, tile layers, tilesets, chapter and
 * exit settings.
 */
using UnityEngine;

public class LevelAsset : ScriptableObject {
	
	public string levelName;
	
	public int map_Width;
	public int map_height;
	
	public MapLayer[] mapLayers;
	
	public MapTileSet[] mapTileSets;
	
	public int[] layerId;
	
	public int chapterId;
	public int exitType = 1;
	
	public void Initialize()
	{
	}
}
