/*
 * Builds a level's scene objects from the data in levelAsset. LoadLevel first deletes the previous
 * "_TILES" root and, when loadLights is set, the object tagged "Lights". It then creates one child
 * object per layer not excluded by IsLegalLayer, and walks each such layer's grid. Each non-empty
 * cell becomes either a prefab (InstantiateBall) or a textured quad (CreateTile, then CreateMesh,
 * then InstantiateTile, which also applies tile properties and per-chapter shader values). The
 * layer objects must exist before that walk, because every spawned object is parented to an entry
 * of layerTransform, and each one is registered in the SceneManager lists that LoadLevel resets at
 * the start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Its public fields are set on the component, and LoadLevel is its only public method. The Portal
/// branch of CheckProperty reads the "portal" and "portal_2" clips from this object's own Animation
/// component, so that component must hold both clips whenever a level uses portals.
/// </summary>
public class LevelLoader : MonoBehaviour
{
	//Аргументы загрузки уровня	
	public LevelAsset levelAsset;
	/// <summary>
	/// Sets the world size of one tile quad. It is also the step between grid cells and the size of
	/// several layer offsets, so changing it rescales the whole level.
	/// </summary>
	public float tileSize = 10.0f;				//Высота и ширина тайла
	/// <summary>
	/// Gives the pixel gap between neighbouring tiles in an atlas. CreateTile uses it to count
	/// atlas columns and CreateMesh uses it to place UVs, so it has to match how the atlases were
	/// packed.
	/// </summary>
	public int spacing = 4;	
	/// <summary>
	/// When false, the existing "Lights" object is kept on reload and "Light" tile properties
	/// create no light quads.
	/// </summary>
	public bool loadLights = true;
	
	/// <summary>
	/// Indexed directly by layer index and sized to all layers. Entries for layers that
	/// IsLegalLayer rejects stay null.
	/// </summary>
	private GameObject[] layerTransform;		//Игровые слои уровня
	/// <summary>
	/// Recreated on each load. Its name "_TILES" is how the next LoadLevel call finds and deletes
	/// it.
	/// </summary>
	private GameObject transformParent;			//Родитель всех слоев
	/// <summary>
	/// Looked up on the first LoadLevel call and reused afterwards.
	/// </summary>
	private SceneManager sceneManager;
	
	/// <summary>
	/// Requires levelAsset to be set and a SceneManager to exist in the scene. If FindObjectOfType
	/// returns null, the list assignments below throw a NullReferenceException.
	/// </summary>
	public void LoadLevel()
	{
		//Удаляем старый уровень
		GameObject oldLevel = GameObject.Find("_TILES");
		// GameObject.Find only returns active objects, so an inactive "_TILES" left from an
		// earlier load is not removed here.
		if (oldLevel != null) {
			// DestroyImmediate removes the old hierarchy at once rather than at the end of the
			// frame, so its tiles are gone before the new root with the same name is built.
			DestroyImmediate(oldLevel);
		}
		
		if (loadLights) {
			//Удаляем старые лампочки если загружаем новый уровень
			GameObject lightGameObject = GameObject.FindGameObjectWithTag("Lights");
            // CheckProperty reuses any existing object tagged "Lights" as the parent for new
            // lights. Removing it here makes the new level's lights start under a fresh parent.
            if (lightGameObject != null) {
                DestroyImmediate(lightGameObject);
            }
		}
		
		transformParent = new GameObject("_TILES");								//Создаем родителя для слоев уровня		
		// Sized to all layers, including excluded ones, so a layer's index can be used as the
		// array index without remapping.
		layerTransform = new GameObject[levelAsset.mapLayers.Length];			//Копируем игровые слои
		
		if (sceneManager == null) {
			// The cast with "as" yields null if the found object is not a SceneManager.
			sceneManager = FindObjectOfType(typeof(SceneManager)) as SceneManager;
		}
		
		//Инициализируем списки для сцены
		sceneManager.tiles = new List<Tile>();
		// The lists are replaced, not cleared, so after loading they hold only objects and
		// materials from this level. Materials from any earlier load are no longer referenced
		// here.
		sceneManager.fadeMaterials = new List<Material>();
		
		//Создаем игровые слои (пустые элементы)
		for (int i = 0; i < levelAsset.mapLayers.Length; i++) {
			// Rejected layers get no object here and are skipped again in the tile loop below, so
			// their layerTransform entries are never read.
			if (IsLegalLayer(i)) {
				layerTransform[i] = new GameObject(levelAsset.mapLayers[i].layer_name);
				layerTransform[i].transform.parent = transformParent.transform;
				// Every layer is tilted 45° about X. InstantiateTile adds another 45° to most
				// tiles, so those quads end up lying flat.
				layerTransform[i].transform.localRotation = Quaternion.Euler(new Vector3(45.0f, 0.0f, 0.0f));
				
				//Сдвигаем игровые слои в разные стороны
				if (levelAsset.layerId[4] == i) {
					// With the layer tilted 45° about X, its normal in the root's space is (0,
					// -0.707, 0.707). An offset of (0, a, -a) therefore moves the layer straight
					// along that normal, stacking layers in depth. With tileSize 10 this layer
					// moves 10·√2 ≈ 14.14 units. The checks are independent, so a layer matching
					// none of them stays at the root's origin.
					layerTransform[i].transform.localPosition = new Vector3(0.0f, tileSize, -tileSize);
				}
				if (levelAsset.layerId[2] == i) {
					// The 0.05 keeps this layer just off the offset of layerId[1], (0, -tileSize,
					// tileSize). With tileSize 10 that is (0, -9.95, 9.95) against (0, -10, 10).
					layerTransform[i].transform.localPosition = new Vector3(0.0f, -tileSize + 0.05f, tileSize - 0.05f);
				}
				if (levelAsset.layerId[3] == i) {
					// These small offsets (1.0, 1.1 and 1.2 below) keep the layers at distinct
					// depths along the normal. With tileSize 10 they all sit between layerId[2]
					// and layerId[4].
					layerTransform[i].transform.localPosition = new Vector3(0.0f, 1.1f, -1.1f);
				}
				if (levelAsset.layerId[0] == i) {
					layerTransform[i].transform.localPosition = new Vector3(0.0f, 1.0f, -1.0f);
				}
				if (levelAsset.layerId[1] == i) {
					layerTransform[i].transform.localPosition = new Vector3(0.0f, -tileSize, tileSize);
				}
				if (levelAsset.layerId[8] == i) {
					// Moves this layer only a thousandth along each axis, enough to keep it apart
					// from a layer left at the origin.
					layerTransform[i].transform.localPosition = new Vector3(0.0f, -0.001f, 0.001f);
				}
				if (levelAsset.layerId[5] == i) {
					layerTransform[i].transform.localPosition = new Vector3(0.0f, 1.2f, -1.2f);
					// This is the layer object that InstantiateBall parents every spawned prefab
					// to, whichever of its three layers the cell came from.
					layerTransform[i].tag = "BallsParent";
				}
			}
		}
		
		//Инстанцируем тайлы уровня
		for (int layerId = 0; layerId < levelAsset.mapLayers.Length; layerId++)
		{	
			if (IsLegalLayer(layerId)) {				
				// Walks the grid row by row. A layer with zero width or height produces nothing.
				for (int y = 0; y < levelAsset.mapLayers[layerId].layer_height; y++) {
					for (int x = 0; x < levelAsset.mapLayers[layerId].layer_width; x++) {
						
						// tilesId is stored row-major. With layer_width 20, the cell at x=3, y=2
						// is element 2·20+3 = 43.
						int tileId = levelAsset.mapLayers[layerId].tilesId[y*levelAsset.mapLayers[layerId].layer_width+x];
						// Zero marks an empty cell. Other values are global ids that CreateTile
						// and InstantiateBall resolve against each tileset's firstgid.
						if (tileId > 0) {
							// Cells on these three layer slots become prefabs instead of quads.
							if (levelAsset.layerId[5] == layerId ||
							    levelAsset.layerId[10] == layerId ||
							    levelAsset.layerId[11] == layerId) {
								InstantiateBall(x, y, layerId, tileId);
							}
							else {
								CreateTile(x, y, layerId, tileId);
							}
						}
						
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns false only for the two layer indices stored in layerId[6] and layerId[7]. Those
	/// layers produce neither a layer object nor any tiles.
	/// </summary>
	private bool IsLegalLayer(int id)
	{
		if (id == levelAsset.layerId[6] ||
		    id == levelAsset.layerId[7]) {
			return false;
		}
		
		return true;
	}
	
	//Создаем слой тайлов
	private void CreateTile(int x, int y, int layerId, int id)
	{
		// If no tileset has firstgid ≤ id, the loop below ends without building or placing
		// anything for this cell.
		Mesh tileMesh = new Mesh();									//mesh тайла
		
		// Scans from the last tileset backwards. The first one with firstgid ≤ id is taken as the
		// owner, which relies on tilesets being ordered by ascending firstgid. With firstgids 1
		// and 129, id 130 falls in the second tileset at local index 1.
		for (int i = levelAsset.mapTileSets.Length-1; i >= 0; i--) {
			if (levelAsset.mapTileSets[i].firstgid <= id) {			//Находим подходящий TileSet
				int pos = id-levelAsset.mapTileSets[i].firstgid;	//Определяем номер тайла в атласе
				
				// Atlas columns per row: each tile takes its width plus the spacing, as CreateMesh
				// reads it. With atlas_width 512, spacing 4 and tile_width 64 this gives 512 / 68 = 7
				// columns. Integer division drops any remainder.
				int count_width = levelAsset.mapTileSets[i].atlas_width/(levelAsset.mapTileSets[i].tile_width+spacing);
				
				// Turns the local index into an atlas cell. With 7 columns, index 15 gives column
				// 15 % 7 = 1 and row 15 / 7 = 2.
				int x_pos = pos%count_width;
				int y_pos = pos/count_width;
								
				// The column and row are widened to float here, so CreateMesh's UV arithmetic is
				// done in floating point.
				tileMesh = CreateMesh(x_pos, y_pos, levelAsset.mapTileSets[i], layerId);
				
				// The local index is passed on as tileId. The property lookup and the numeric
				// special cases in InstantiateTile and CheckProperty all compare against this
				// local index, not the global id.
				InstantiateTile(x, y, tileMesh, layerId, levelAsset.mapTileSets[i], pos);
				// Stops at the first matching tileset so a tile is built only once.
				break;
			}
		}	
	}
	
	//Создаем тайловый mesh
	private Mesh CreateMesh(float x_pos, float y_pos, MapTileSet tileSet, int layerId)
	{
		// Builds a single quad centred on the origin in the XY plane, tileSize wide and high.
		// Vertices run top-left, top-right, bottom-right, bottom-left.
		Mesh mesh = new Mesh();
		
		//Задем вершины
		Vector3[] vertices = new Vector3[]{
			new Vector3(-tileSize*0.5f, tileSize*0.5f, 0.0f),
			new Vector3(tileSize*0.5f,  tileSize*0.5f, 0.0f),
			new Vector3(tileSize*0.5f,  -tileSize*0.5f, 0.0f),
			new Vector3(-tileSize*0.5f, -tileSize*0.5f, 0.0f)
		};
		
		// Two triangles, 3-0-1 and 1-2-3, cover the quad. Their clockwise order as seen from −Z
		// makes that the side Unity renders.
		int[] triangles = new int[]{
			3, 0, 1, 1, 2, 3
		};
		
		//Вычисляем текстурные координаты
		float u = (tileSet.tile_width*x_pos + x_pos*spacing + 1) / tileSet.atlas_width;
		// The pixel origin of a cell is its column or row times (tile size + spacing), plus one.
		// It is divided by the atlas size to get UVs. With column 2, tile_width 64, spacing 4 and
		// atlas_width 512: u = (128 + 8 + 1) / 512 ≈ 0.2676.
		float v = (tileSet.tile_height*y_pos + y_pos*spacing + 1) / tileSet.atlas_height;
		
		// x_pos and y_pos are reused from here on as the tile's width and height in UV units. For
		// example, 64 / 512 = 0.125.
		x_pos = ((float)tileSet.tile_width / tileSet.atlas_width);
		y_pos = ((float)tileSet.tile_height / tileSet.atlas_height);

		// V is flipped with 1 − v because atlas rows are counted from the top while UV v grows
		// upward. Each UV corner matches the vertex of the same index, so the top-left vertex
		// samples (u, 1 − v).
		Vector2[] uv = new Vector2[]{
			new Vector2(u, 1.0f - v),
			new Vector2(u + x_pos, 1.0f - v),
			new Vector2(u + x_pos, 1.0f - v - y_pos),
			new Vector2(u, 1.0f - v - y_pos),
		};
		
		// The triangles are assigned after the vertices, since they index into the vertex array
		// already set on the mesh.
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uv;
		mesh.RecalculateBounds();
		return mesh;
	}
	
	//Инстанцируем игровой объект
	private void InstantiateTile(int x, int y, Mesh mesh, int layerId, MapTileSet tileSet, int tileId)
	{
		//офсет для x и y координаты
		float offset_x = ((float)tileSet.x_offset / tileSet.tile_width) * tileSize;
		// Converts the tileset's pixel offsets into world units in proportion to tile size. With
		// x_offset 32, tile_width 64 and tileSize 10, the tile shifts by 5.
		float offset_y = ((float)tileSet.y_offset / tileSet.tile_height) * tileSize;		
		// Only used to make the object's name unique within its layer, as "<layer name>_<index>".
		int pos = y*levelAsset.mapLayers[layerId].layer_width + x;
		
		GameObject tile = new GameObject(string.Format("{0}_{1}", levelAsset.mapLayers[layerId].layer_name, pos));
		tile.AddComponent<MeshFilter>();
		MeshRenderer meshRenderer = tile.AddComponent<MeshRenderer>();
		
		// Chooses the starting material by layer slot: "<atlas>_Early", "<atlas>_Early_1" or the
		// plain "<atlas>" material. A "Material" property or a move shader later in this method
		// can replace it.
		if (layerId == levelAsset.layerId[1] ||
		    layerId == levelAsset.layerId[8]) {
			//Задаем материал
			SetMaterial(tileSet.atlas_name, "Early", meshRenderer);
		}
		else if (layerId == levelAsset.layerId[2]) {
			SetMaterial(tileSet.atlas_name, "Early_1", meshRenderer);
		}
		else {
			SetMaterial(tileSet.atlas_name, string.Empty, meshRenderer);
		}
		
		tile.GetComponent<MeshFilter>().mesh = mesh;
		tile.transform.parent = layerTransform[layerId].transform;
		// Columns step along +X and rows along (0, −1, −1) in the tilted layer's space. In the
		// root's space that row step becomes pure −Z. With tileSize 10, row 1 lands at (0, 0,
		// −14.14) relative to row 0.
		tile.transform.localPosition = new Vector3(x * tileSize + offset_x, -y * tileSize - offset_y, -y * tileSize - offset_y);
					
		// A tile at local index 188, outside chapter 3 and not on layer slots 4, 3 or 0, is pushed
		// by (0, 2, 2) in layer space. That works out to about 2.83 units along +Z in the root's
		// space.
		if (tileId == 188 && sceneManager.chapterId != 3 &&
		    layerId != levelAsset.layerId[4] &&
		    layerId != levelAsset.layerId[3] &&
		    layerId != levelAsset.layerId[0]) {
			tile.transform.localPosition += new Vector3(0.0f, 2.0f, 2.0f);
		}
		// These local indices get the same (0, 1.3173, 1.3173) nudge depending on the chapter: 96
		// and 111 outside chapter 3, 118 and 119 inside it. Either way the nudge is about 1.86
		// units along +Z in the root's space.
		if (tileId == 96 || tileId == 111) {
			if (sceneManager.chapterId != 3) {
				tile.transform.localPosition += new Vector3(0.0f, 1.3173f, 1.3173f);
			}
		}
		if (tileId == 118 || tileId == 119) {
			if (sceneManager.chapterId == 3) {
				tile.transform.localPosition += new Vector3(0.0f, 1.3173f, 1.3173f);
			}
		}
		
		// Tiles on layer slot 9 keep only the layer's 45° tilt and unit scale.
		if (layerId == levelAsset.layerId[9]) {
			tile.transform.localRotation = Quaternion.identity;
			tile.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		else {
			// The extra 45° makes 90° in total, so the quad lies flat in the root's XZ plane.
			// Scaling Y by √2 stretches its depth to tileSize·√2, matching the row spacing, so
			// neighbouring rows meet without gaps.
			tile.transform.localRotation = Quaternion.Euler(new Vector3(45.0f, 0.0f, 0.0f));
			tile.transform.localScale = new Vector3(1.0f, 1.4142135f, 1.0f);
		}

		// Every quad gets a Tile component, registered in sceneManager.tiles, before properties
		// are applied. CheckProperty can therefore clone a tile that already carries it.
		Tile tileBehaviour = tile.AddComponent<Tile>();
		sceneManager.tiles.Add(tileBehaviour);
		
		//Проверяем свойства тайла
		for (int i = 0; i < tileSet.tile.Length; i++) {
			if (tileSet.tile[i].property.Length > 0) {
				if (tileSet.tile[i].id == tileId) {
					if (tileSet.tile[i].property[0].name == "Material") {
						SetMaterial(tileSet.atlas_name, tileSet.tile[i].property[0]._value, meshRenderer);
					}
					else {
						CheckProperty(tileSet.tile[i], tile, tileId);
					}
				}				
			}
		}
		
		// Runs last, so for tiles with move-shader values the "move" material replaces any
		// material set above.
		if (sceneManager.chapterId == 3) {
			SetShaderAnimationChapter_3(tileSet.atlas_name, tileId, meshRenderer);
		}
		else {
			SetShaderAnimationChapter_12(tileSet.atlas_name, tileId, meshRenderer);
		}
	}
	
	//Подбираем анимацию по TileId для главы 3
	private void SetShaderAnimationChapter_3(string atlasName, int tileId, MeshRenderer meshRenderer)
	{
		// Each listed local index switches the tile to its own copy of the "move" material and
		// sets the _V1–_V4 vectors on that copy. What the vectors mean is up to the shader. The
		// indices are all distinct, so at most one branch runs, and unlisted tiles keep their
		// material.
		if (tileId == 73) {
			SetMoveShader(atlasName, meshRenderer);
			// After SetMoveShader, sharedMaterial is the per-tile copy it just assigned, so these
			// values affect only this tile.
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.9f, 0.4f, 4.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.9f, 0.0f, 4.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.4f, 0.0f, 4.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.4f, 0.4f, 4.0f, 0.0f));
		}
		if (tileId == 74) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.9f, 0.0f, 4.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.9f, -0.4f, 4.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.4f, -0.4f, 4.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.4f, 0.0f, 4.0f, 0.0f));
		}
		if (tileId == 82) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.4f, 0.4f, 4.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.4f, 0.0f, 4.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.2f, 0.0f, 4.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.2f, 0.0f, 4.0f, 0.0f));
		}
		if (tileId == 83) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.4f, 0.0f, 4.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.4f, -0.4f, 4.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.2f, 0.0f, 4.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.2f, 0.0f, 4.0f, 0.0f));
		}
		if (tileId == 185) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.9f, 0.2f, 7.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.9f, 0.2f, 7.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.4f, 0.1f, 7.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.4f, 0.1f, 7.0f, 0.0f));
		}
		if (tileId == 200) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.4f, 0.1f, 7.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.4f, 0.1f, 7.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.2f, 0.0f, 7.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.2f, 0.0f, 7.0f, 0.0f));
		}
		if (tileId == 182) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.9f, 0.3f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.9f, 0.3f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.6f, 0.3f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.6f, 0.3f, 0.0f, 0.0f));
		}
		if (tileId == 183) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.9f, 0.3f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.9f, 0.1f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.6f, 0.1f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.6f, 0.3f, 0.0f, 0.0f));
		}
		if (tileId == 184) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.9f, 0.1f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.9f, 0.1f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.6f, 0.1f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.6f, 0.1f, 0.0f, 0.0f));
		}
		if (tileId == 198) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.6f, 0.3f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.6f, 0.1f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.25f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.25f, 0.0f, 0.0f, 0.0f));
		}
	}
	
	//Подбираем анимацию по TileId для глав 1-2
	private void SetShaderAnimationChapter_12(string atlasName, int tileId, MeshRenderer meshRenderer)
	{
		// Uses the same scheme for chapters other than 3, with its own set of distinct local
		// indices. Some branches set only two or three vectors; the unset ones keep whatever the
		// "move" material asset holds, because the copy is made from it.
		if (tileId == 26) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(-0.8f, 0.3f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(-0.9f, 0.3f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.4f, 0.1f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.4f, 0.1f, 0.0f, 0.0f));
		}
		if (tileId == 27) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(-0.9f, 0.3f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(-0.9f, 0.8f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.4f, 0.3f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.4f, 0.1f, 0.0f, 0.0f));
		}
		if (tileId == 28) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(-0.9f, 0.8f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(-0.8f, 0.8f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.4f, 0.3f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.4f, 0.3f, 0.0f, 0.0f));
		}
		if (tileId == 36) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(-0.4f, 0.1f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(-0.4f, 0.1f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 37) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(-0.4f, 0.1f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(-0.4f, 0.3f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 38) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(-0.4f, 0.3f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(-0.4f, 0.3f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 32) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.3f, 0.4f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(-0.3f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.3f, 0.6f, 0.0f, 0.0f));
		}
		if (tileId == 33) {
			SetMoveShader(atlasName, meshRenderer);
			// Picks a random value from 0 to 3 per tile and puts it in the third component.
			// Repeated copies of this tile therefore get different values.
			float rnd = UnityEngine.Random.Range(0.0f, 3.0f);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.1f, -0.4f, rnd, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.1f, 0.4f, rnd, 0.0f));
		}
		if (tileId == 39) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.9f, 0.3f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.9f, 0.3f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 49) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.165f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.165f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 40) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.6f, 0.15f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.6f, 0.15f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.3f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 41) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.6f, 0.15f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.6f, 0.15f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 43) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.6f, 0.15f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.6f, 0.15f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 50) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.3f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
			// _V3 is left at the value copied from the "move" material for this tile.
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.0f, 0.2f, 0.0f, 0.0f));
		}
		if (tileId == 51) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 52) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 54) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.5f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.5f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.3f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.3f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 55) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.5f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.5f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.3f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.3f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 63) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.3f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.3f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.15f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.15f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 65) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.3f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.3f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.15f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.15f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 60) {
			SetMoveShader(atlasName, meshRenderer);
			// Like tile 33, draws one random value per tile and shares it across all four vectors.
			float rnd = UnityEngine.Random.Range(0.0f, 3.0f);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.8f, 0.0f, rnd, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.8f, 0.0f, rnd, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.4f, 0.0f, rnd, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.4f, 0.0f, rnd, 0.0f));
		}
		if (tileId == 69) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.5f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.5f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 70) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.9f, 0.5f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.9f, 0.5f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.4f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.3f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 73) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(1.8f, 0.5f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(1.8f, 0.5f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.4f, 0.5f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.4f, 0.5f, 0.0f, 0.0f));
		}
		if (tileId == 83) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.8f, 0.8f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.8f, 0.8f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 84) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.4f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 85) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.3f, 0.5f, 0.0f, 0.0f));
		}
		if (tileId == 86) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.4f, 0.5f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.4f, 0.5f, 0.0f, 0.0f));
		}
		if (tileId == 92) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.9f, 0.5f, 0.1f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.9f, 0.5f, 0.1f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.3f, 0.1f, 0.1f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.3f, 0.1f, 0.1f, 0.0f));
		}
		if (tileId == 102) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.3f, 0.1f, 0.1f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.3f, 0.1f, 0.1f, 0.0f));
		}
		if (tileId == 112) {
			SetMoveShader(atlasName, meshRenderer);
			// One random value per tile, used for all four vectors as in tiles 33 and 60.
			float rnd = UnityEngine.Random.Range(0.0f, 3.0f);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.5f, 0.2f, rnd, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.5f, 0.2f, rnd, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.1f, 0.0f, rnd, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.1f, 0.0f, rnd, 0.0f));
		}
		if (tileId == 103) {
			SetMoveShader(atlasName, meshRenderer);
			// Only _V3 and _V4 are set here, so _V1 and _V2 come from the material asset.
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.1f, 0.9f, 0.9f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.1f, 0.9f, 0.9f, 0.0f));
		}
		if (tileId == 104) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.9f, 0.2f, 0.9f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.9f, 0.4f, 0.9f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.6f, 0.1f, 0.9f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.6f, 0.1f, 0.9f, 0.0f));
		}
		if (tileId == 105) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.9f, 0.4f, 0.9f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.9f, 0.4f, 0.9f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.6f, 0.1f, 0.9f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.6f, 0.1f, 0.9f, 0.0f));
		}
		if (tileId == 113) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.1f, 0.9f, 0.9f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.1f, 0.9f, 0.9f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.1f, 0.9f, 0.9f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.4f, 0.9f, 0.9f, 0.0f));
		}
		if (tileId == 114) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.1f, 0.9f, 0.9f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.6f, 0.2f, 0.9f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.1f, 0.9f, 0.9f, 0.0f));
		}
		if (tileId == 115) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.6f, 0.1f, 0.9f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.6f, 0.1f, 0.9f, 0.0f));
		}
		if (tileId == 116) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.6f, 0.1f, 0.9f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.2f, 0.1f, 0.9f, 0.0f));
		}
		if (tileId == 34) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.6f, 0.1f, 0.4f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.6f, 0.1f, 0.4f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.3f, 0.0f, 0.4f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.3f, 0.0f, 0.4f, 0.0f));
		}
		if (tileId == 35) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.6f, 0.1f, 0.4f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.6f, 0.1f, 0.4f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.3f, 0.0f, 0.4f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.3f, 0.0f, 0.4f, 0.0f));
		}
		if (tileId == 44) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.3f, 0.0f, 0.4f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.3f, 0.0f, 0.4f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.1f, 0.0f, 0.4f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.1f, 0.0f, 0.4f, 0.0f));
		}
		if (tileId == 45) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.3f, 0.0f, 0.4f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.3f, 0.0f, 0.4f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.1f, 0.0f, 0.4f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.1f, 0.0f, 0.4f, 0.0f));
		}
		if (tileId == 74) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.6f, 0.1f, 1.2f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.6f, 0.1f, 1.2f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.2f, 0.0f, 1.2f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.2f, 0.0f, 1.2f, 0.0f));
		}
		if (tileId == 76) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.6f, 0.1f, 1.2f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.6f, 0.1f, 1.2f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.2f, 0.0f, 1.2f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.2f, 0.0f, 1.2f, 0.0f));
		}
		if (tileId == 87) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.2f, 0.0f, 1.2f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.2f, 0.0f, 1.2f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.1f, 0.0f, 1.2f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.1f, 0.0f, 1.2f, 0.0f));
		}
		if (tileId == 89) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.2f, 0.0f, 1.2f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.2f, 0.0f, 1.2f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.1f, 0.0f, 1.2f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.1f, 0.0f, 1.2f, 0.0f));
		}
		if (tileId == 97) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.4f, -0.2f, 0.8f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.4f, -0.2f, 0.8f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.4f, -0.2f, 0.8f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.4f, -0.2f, 0.8f, 0.0f));
		}
		if (tileId == 98) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.4f, -0.2f, 0.8f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.4f, 0.2f, 0.8f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.4f, 0.2f, 0.8f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.4f, -0.2f, 0.8f, 0.0f));
		}
		if (tileId == 100) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.4f, 0.2f, 0.8f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.4f, 0.2f, 0.8f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(0.4f, 0.2f, 0.8f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(0.4f, 0.2f, 0.8f, 0.0f));
		}
		if (tileId == 107) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.1f, 0.0f, 0.8f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.4f, 0.0f, 0.8f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.05f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.15f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 108) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.4f, -0.2f, 0.8f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.4f, 0.2f, 0.8f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.2f, 0.0f, 0.0f, 0.0f));
		}
		if (tileId == 109) {
			SetMoveShader(atlasName, meshRenderer);
			meshRenderer.renderer.sharedMaterial.SetVector("_V1", new Vector4(0.4f, 0.2f, 0.8f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V2", new Vector4(0.4f, 0.2f, 0.8f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V3", new Vector4(-0.2f, 0.0f, 0.0f, 0.0f));
			meshRenderer.renderer.sharedMaterial.SetVector("_V4", new Vector4(-0.2f, 0.0f, 0.0f, 0.0f));
		}
	}
	
	//Меняем шаред метериал
	private void SetMoveShader(string atlasName, MeshRenderer meshRenderer)
	{
		// Loads "<atlas>_move", then replaces it with a new Material built from it. The copy keeps
		// this tile's vector values away from the loaded asset and from other tiles. The copy is
		// what goes into fadeMaterials, which is why the copy must be made before the Add.
		SetMaterial(atlasName, "move", meshRenderer);
		meshRenderer.material = new Material(meshRenderer.sharedMaterial);
		sceneManager.fadeMaterials.Add(meshRenderer.sharedMaterial);
	}
	
	//Задаем материал
	private void SetMaterial(string atlasName, string materialName, MeshRenderer meshRenderer)
	{
		// The resource path is "Materials/<atlas>/<atlas>" or "Materials/<atlas>/<atlas>_<name>".
		// For atlas "forest" and name "Early" it is "Materials/forest/forest_Early". If no such
		// asset loads, the cast gives null and that is what gets assigned.
		if (string.IsNullOrEmpty(materialName)) {
			meshRenderer.renderer.material = Resources.Load(string.Format("Materials/{0}/{1}", atlasName, atlasName)) as Material;
		}
		else {
			meshRenderer.renderer.material = Resources.Load(string.Format("Materials/{0}/{1}_{2}", atlasName, atlasName, materialName)) as Material;
		}
	}
	
	//Проверяем свойства тайла
	private void CheckProperty(MapTileSet.Tile tile, GameObject tileInstance, int tileId)
	{
		if (tile.property[0].name == "Exit") {
			// Writes into the shared levelAsset rather than scene state, so when a level has
			// several exit tiles, the last one processed sets exitType. int.Parse throws
			// FormatException if the value is not an integer.
			levelAsset.exitType = int.Parse(tile.property[0]._value);
		}
		//Портал
		if (tile.property[0].name == "Portal") {
			// The tile is cloned before its Animation is added, so the clone does not copy the
			// "portal" clip. The clone is given "portal_2" instead, taken from this loader's own
			// Animation component.
			GameObject looped_portal = UnityEngine.Object.Instantiate(tileInstance) as GameObject;
			tileInstance.AddComponent<Animation>();
			tileInstance.animation.AddClip(animation["portal"].clip, "portal");
			tileInstance.animation.clip = tileInstance.animation["portal"].clip;
					
			Vector3 localPos = tileInstance.transform.localPosition;
			// The clone sits 30 units lower in z than the original, in the same layer's space, and
			// shares its parent and rotation.
			localPos.z -= 30;
						
			looped_portal.transform.parent = tileInstance.transform.parent;
			looped_portal.transform.localPosition = localPos;
			looped_portal.transform.localRotation = tileInstance.transform.localRotation;
			
			looped_portal.AddComponent<Animation>();
			looped_portal.animation.AddClip(animation["portal_2"].clip, "portal_2");
			looped_portal.animation.clip = looped_portal.animation["portal_2"].clip;
			
			Mesh mesh = looped_portal.GetComponent<MeshFilter>().mesh;
			float x = 0.06445f;
			float y = -0.19335002f;
			// Shifts all four UV corners by the same fixed offset. This moves the region the clone
			// samples inside the atlas without changing its size.
			Vector2[] uv = new Vector2[]{
				mesh.uv[0] + new Vector2(x, y),
				mesh.uv[1] + new Vector2(x, y),
				mesh.uv[2] + new Vector2(x, y),
				mesh.uv[3] + new Vector2(x, y),
			};
			
			looped_portal.GetComponent<MeshFilter>().mesh.uv = uv;
			
			// The clone is registered in sceneManager.tiles alongside the original.
			Tile tileBehaviour = looped_portal.AddComponent<Tile>();
			sceneManager.tiles.Add(tileBehaviour);			
		}
		
		//Источник света
		if (tile.property[0].name == "Light" && loadLights) {
			// The radius defaults to 3. It can be set by a "Radius" second property, then
			// overridden for some chapter 3 tiles below.
			float lightRadius = 3.0f;
			// The radius stays 3 unless a second property is "Radius".
			if (tile.property.Length > 1 && tile.property[1].name == "Radius") {
				lightRadius = float.Parse(tile.property[1]._value);
			}
						
			// All lights share one parent tagged "Lights", created on the first light. It is
			// placed at (0, tileSize + 0.1, −tileSize − 0.1), which is 0.1 beyond the offset given
			// to layerId[4]'s layer.
			GameObject lightsParent = GameObject.FindGameObjectWithTag("Lights");
			if (lightsParent == null) {
				lightsParent = new GameObject("LIGHTS");
				lightsParent.tag = "Lights";
				lightsParent.transform.localPosition = new Vector3(0.0f, tileSize + 0.1f, -tileSize - 0.1f);
			}
			
			GameObject light = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/LightQuad") as GameObject) as GameObject;
			light.transform.parent = lightsParent.transform;
			// Takes the tile's world position and then rewrites the local one. Local y is folded
			// into z and zeroed, so the light lies in its parent's XZ plane. For example, local
			// (3, −4, −2) becomes (3, 0, −6).
			light.transform.position = tileInstance.transform.position;
					
			Vector3 localLightPos = light.transform.localPosition;
			localLightPos.z += light.transform.localPosition.y;
			localLightPos.y = 0.0f;
			
			// Adds a fixed local offset for certain local tile indices, depending on the chapter.
			// Indices not listed keep the folded position.
			if (sceneManager.chapterId == 3) {
				//Глава 3
				if (tileId == 81) {
					localLightPos += new Vector3(0.409f, 0.0f, -6.12f);
				}
				if (tileId == 73) {
					localLightPos += new  Vector3(-0.588f, 0.0f, -15.405f);
				}
				if (tileId == 74) {
					localLightPos += new Vector3(1.88f, 0.0f, -14.81f);
				}
				if (tileId == 35) {
					localLightPos += new Vector3(1.819f, 0.0f, -4.3f);
					lightRadius = 1.2f;
				}
				if (tileId == 180) {
					localLightPos += new Vector3(5.09167f, 0.0f, 0.0f);
					lightRadius = 2.2f;
				}
				if (tileId == 200) {
					localLightPos += new Vector3(1.833f, 0.0f, -4.243f);
				}
				if (tileId == 169) {
					localLightPos += new Vector3(3.0298f, 0.0f, 5.2558f);
				}
			}
			else {
				//Главы 1, 2
				if (tileId == 72) {
					localLightPos += new Vector3(0.409f, 0.0f, -17.697f);
				}
				if (tileId == 55) {
					localLightPos += new Vector3(-2.455f, 0.0f, -17.197f);
				}
				if (tileId == 44) {
					localLightPos += new Vector3(4.817f, 0.0f, -3.113f);
				}
			}
			
			// Scales from the prefab's own X scale. With scale 1, radius 3 and tileSize 10, size =
			// 1·3·10·1.8 = 54, and Y becomes 54·1.414214 ≈ 76.37.
			float size = light.transform.localScale.x * lightRadius * tileSize * 1.8f;
			light.transform.localScale = new Vector3(size, size * 1.414214f, size);
			// The local position is set only after scaling, and overwrites the one derived from
			// the world position above.
			light.transform.localPosition = localLightPos;

			light.AddComponent<LightBounce>();
			
			Tile tileBehaviour = light.gameObject.AddComponent<Tile>();
			// onlyZ is set true only for light quads. The other Tile components added in this
			// class leave it at its default.
			tileBehaviour.onlyZ = true;
			sceneManager.tiles.Add(tileBehaviour);
		}
	}
	
	//Инстанцируем шарик контейнер на слое шариков
	private void InstantiateBall(int x, int y, int layerId, int id)
	{
		// Finds the owning tileset the same way CreateTile does. If none has firstgid ≤ id,
		// tileSet stays null and the offset lines below throw a NullReferenceException. The error
		// message is logged only when DebugType.Instantiate is set.
		MapTileSet tileSet = null;
		int tileIdInTileSet = -1;
		// Every object spawned here is parented to layerId[5]'s layer object. pos is computed with
		// that layer's width even when the cell came from slot 10 or 11.
		int currentLayerId = levelAsset.layerId[5];
		
		//Определяем TileSet в котором находится этот тайл
		for (int i = levelAsset.mapTileSets.Length-1; i >= 0; i--) {
			if (levelAsset.mapTileSets[i].firstgid <= id) {	
				tileIdInTileSet = id - levelAsset.mapTileSets[i].firstgid;
				tileSet = levelAsset.mapTileSets[i];
				break;
			}
		}
		
		if (tileIdInTileSet == -1 && DebugType.Instantiate) {
			Debug.LogError("[LevelLoader->InstantiateBall] TileSet not found!");
		}
		
		//офсет для x и y координаты
		float offset_x = ((float)tileSet.x_offset / tileSet.tile_width) * tileSize;
		float offset_y = ((float)tileSet.y_offset / tileSet.tile_height) * tileSize;
		int pos = y*levelAsset.mapLayers[currentLayerId].layer_width + x;
		
		// Only entries with the matching local index and at least one property are used, and only
		// property[0]'s name picks the prefab. A name that matches none of the branches spawns
		// nothing.
		for (int i = 0; i < tileSet.tile.Length; i++) {
			if (tileSet.tile[i].id == tileIdInTileSet && tileSet.tile[i].property.Length > 0) {
				//Шузы
				if (tileSet.tile[i].property[0].name == "Shoes") {	
					// Each power-up follows the same steps: load "Prefabs/PowerUp/<Name>", name it
					// "<Name>_<index>", parent it to the ball layer, place it with GetBallPosition
					// using the source layerId, and register a Tile component.
					GameObject shoes = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/PowerUp/Shoes") as GameObject) as GameObject;
					shoes.name = "Shoes_" + pos;
					shoes.transform.parent = layerTransform[currentLayerId].transform;
					shoes.transform.localPosition = GetBallPosition(x, y, tileSize, offset_x, offset_y, layerId);
					Tile tileBehaviour = shoes.AddComponent<Tile>();
					sceneManager.tiles.Add(tileBehaviour);					
				}
				//Катофф
				if (tileSet.tile[i].property[0].name == "Cutoff") {
					GameObject cutoff = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/PowerUp/Cutoff") as GameObject) as GameObject;
					cutoff.name = "Cutoff_" + pos;
					cutoff.transform.parent = layerTransform[currentLayerId].transform;
					cutoff.transform.localPosition = GetBallPosition(x, y, tileSize, offset_x, offset_y, layerId);
					Tile tileBehaviour = cutoff.AddComponent<Tile>();
					sceneManager.tiles.Add(tileBehaviour);
				}
				//Молоток
				if (tileSet.tile[i].property[0].name == "Hammer") {
					GameObject hammer = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/PowerUp/Hammer") as GameObject) as GameObject;
					hammer.name = "Hammer_" + pos;
					hammer.transform.parent = layerTransform[currentLayerId].transform;
					hammer.transform.localPosition = GetBallPosition(x, y, tileSize, offset_x, offset_y, layerId);
					Tile tileBehaviour = hammer.AddComponent<Tile>();
					sceneManager.tiles.Add(tileBehaviour);
				}
				//Песочные часы
				if (tileSet.tile[i].property[0].name == "Hourglass") {
					// Loads without the "as GameObject" step before Instantiate. The result is
					// still cast to GameObject afterwards, the same as the branches above.
					GameObject hourglass = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/PowerUp/Hourglass")) as GameObject;
					hourglass.name = "Hourglass_" + pos;
					hourglass.transform.parent = layerTransform[currentLayerId].transform;
					hourglass.transform.localPosition = GetBallPosition(x, y, tileSize, offset_x, offset_y, layerId);
					Tile tileBehaviour = hourglass.AddComponent<Tile>();
					sceneManager.tiles.Add(tileBehaviour);
				}
				if (tileSet.tile[i].property[0].name == "Kogut") {
					GameObject kogut = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/PowerUp/Kogut")) as GameObject;
					kogut.name = "Kogut_" + pos;
					kogut.transform.parent = layerTransform[currentLayerId].transform;
					kogut.transform.localPosition = GetBallPosition(x, y, tileSize, offset_x, offset_y, layerId);
					Tile tileBehaviour = kogut.AddComponent<Tile>();
					sceneManager.tiles.Add(tileBehaviour);
				}
				//Коньки
				if (tileSet.tile[i].property[0].name == "Skates") {
					GameObject skates = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/PowerUp/Skates")) as GameObject;
					skates.name = "Skates_" + pos;
					skates.transform.parent = layerTransform[currentLayerId].transform;
					skates.transform.localPosition = GetBallPosition(x, y, tileSize, offset_x, offset_y, layerId);
					Tile tileBehaviour = skates.AddComponent<Tile>();
					sceneManager.tiles.Add(tileBehaviour);
				}
				//Шарик
				if (tileSet.tile[i].property[0].name == "Ball") {
					GameObject ball;
					// A value of exactly "5" picks the "Ball_Bonus" prefab; any other value,
					// including an empty one, picks the plain "Ball".
					if (tileSet.tile[i].property[0]._value == "5") {
						ball = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Ball_Bonus")) as GameObject;
					}
					else {
						ball = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Ball")) as GameObject;
					}
					ball.name = "BALL_" + pos;
					ball.transform.parent = layerTransform[currentLayerId].transform;
					ball.transform.localPosition = GetBallPosition(x, y, tileSize, offset_x, offset_y, layerId);
					Tile tileBehaviour = ball.AddComponent<Tile>();
					sceneManager.tiles.Add(tileBehaviour);					
				}
			}
		}
	}
	
	/// <summary>
	/// Uses the same grid position as InstantiateTile, lowered by 1.6 in y. Slot 11 adds −5 in y
	/// and +5 in z; slot 10 adds +2 in y. With x=2, y=1, tileSize 10 and no offsets, the three
	/// results are (20, −11.6, −10) by default, (20, −16.6, −5) for slot 11 and (20, −9.6, −10) for
	/// slot 10. The tileSize parameter hides the field of the same name.
	/// </summary>
	private Vector3 GetBallPosition(int x, int y, float tileSize, float x_offset, float y_offset, int layerId)
	{
		if (layerId == levelAsset.layerId[11]) {
			return new Vector3(x * tileSize + x_offset, -y * tileSize - y_offset - 1.6f - 5.0f, -y * tileSize - y_offset + 5.0f);
		}
		else if (layerId == levelAsset.layerId[10]) {
			return new Vector3(x * tileSize + x_offset, -y * tileSize - y_offset - 1.6f + 2.0f, -y * tileSize - y_offset);
		}
		
		return new Vector3(x * tileSize + x_offset, -y * tileSize - y_offset - 1.6f, -y * tileSize - y_offset);
	}
}
