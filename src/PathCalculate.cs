/*
 * Builds a PathAsset movement graph from a LevelAsset's tile layers, with CalculatePath driving
 * every step. Each map tile of the path layer becomes a 2×3 block of graph cells. A full node goes
 * on the top-left cell of each tile found in the "strzalkiAtlas" tileset, a small node goes on
 * each other cell, and the full nodes' arrows are then spread into the small ones. Event tiles,
 * crush-wall pairs and the three item layers are applied next, and the level totals are filled in
 * last. The helpers share layerId, tileSet, the bounds and the counters, so they depend on the
 * order in which CalculatePath calls them.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class PathCalculate : MonoBehaviour {

    /// <summary>
    /// Set at the start of CalculatePath; every helper reads layer sizes and tilesets through it.
    /// </summary>
    private LevelAsset levelAsset;
    /// <summary>
    /// Only its tileSize is used, copied into each created node.
    /// </summary>
    public LevelLoader level;
    /// <summary>
    /// Subtracted from the summed ball value to give pathAsset.ballReq.
    /// </summary>
    public int ileNieTrzeba;
    public int perfectTime;
    /// <summary>
    /// A fresh instance is created on each CalculatePath call, so nothing carries over between
    /// levels.
    /// </summary>
    private PathAsset pathAsset;

    // Definitons
    private int layerId;
    /// <summary>
    /// Tileset the running helper reads; CalculatePath reassigns it per layer and GetTileSet
    /// overwrites it for every item tile.
    /// </summary>
    private MapTileSet tileSet;

    // --- Variable
    private float max_X;
    private float min_X;
    private float max_Y;
    private float min_Y;
    /// <summary>
    /// Sum of ballValue over all Ball nodes, while ballCount counts the nodes themselves.
    /// </summary>
    private int totalScoreCount;
    private int ballCount;

    // --- Static Variable
    // sciezki plikow ze scenami
    public static readonly string[] pathDir = new string[] { "Assets/Resources/PathAssets/Chapter_1",
                                                             "Assets/Resources/PathAssets/Chapter_2",
                                                             "Assets/Resources/PathAssets/Chapter_3"
    };

    // 0 - 31      <-- 32 levels
    // 32 - 63     <-- 32 levels
    // 64 - 95     <-- 32 levels
    // 96 - 127    <-- 32 levels

    public void CalculatePath(LevelAsset levelAsset) {

        // Reset here so repeated calls on one component do not add up totals across levels.
        totalScoreCount = 0;
        ballCount = 0;

        // Max starts at 0 and min at 30, so the first node inside that range narrows both. Values
        // are tile coordinates: nodes at tile x 3 and 7 give min_X 3 and max_X 7.
        max_X = 0;
        min_X = 30;
        max_Y = 0;
        min_Y = 30;

        this.levelAsset = levelAsset;

        // Tu definitujemy nasza sciezke
        pathAsset = ScriptableObject.CreateInstance<PathAsset>();

        // Utworz liste
        pathAsset.pathNode = new List<PathNode>();
        // pathNodeId runs parallel to pathNode: entry i holds the cell index (y * width + x) of
        // node i. Every helper turns a cell into a node index with IndexOf, and gets -1 where no
        // node exists.
        pathAsset.pathNodeId = new List<int>();
        pathAsset.wallNode = new List<WallNode>();
        // wallNodeId runs parallel to wallNode the same way, holding the node index that owns each
        // wall.
        pathAsset.wallNodeId = new List<int>();
        pathAsset.timerId = new List<int>();
        pathAsset.portalNode = new List<PortalNode>();
        // Needs portalNode created just above; it adds four empty lists so Teleport values 1 to 4
        // each have a slot.
        CreatePortalNodes();

        // Tworzymy dla kafelkow 
        layerId = levelAsset.layerId[6];
        // The code treats -1 as an absent layer; returning here leaves the asset with empty lists
        // and default fields.
        if (layerId == -1) {
            Debug.LogWarning("Nie znaleziono layera: " + MapLayerId.Sciezka);
            return;
        }

        // Znajdz tileset
        tileSet = null;
        // Scans from the last tileset backward and keeps the first one whose atlas_name matches.
        for (int i = levelAsset.mapTileSets.Length - 1; i >= 0; i--) {
            if (levelAsset.mapTileSets[i].atlas_name == "strzalkiAtlas") {
                tileSet = levelAsset.mapTileSets[i];
                break;
            }
        }
        if (tileSet == null) {
            Debug.LogWarning("Nie znaleziono TileSetu: strzalkiAtlas");
            return;
        }

        // Tworzymy PathNodes
        for (int y = 0; y < levelAsset.mapLayers[layerId].layer_height * 3; y++) {
            for (int x = 0; x < levelAsset.mapLayers[layerId].layer_width * 2; x++) {
                int id = levelAsset.mapLayers[layerId].tilesId[(y / 3) * levelAsset.mapLayers[layerId].layer_width + x / 2];
                // The top-left cell of a non-empty tile gets a full node. Every other cell gets a
                // small node, even when its tile is empty. Top-left cells of empty tiles get no
                // node, so IndexOf gives -1 for them.
                if (id > 0 && (x % 2) == 0 && (y % 3) == 0) {
                    CreatePathNode(x, y, id);
                } else if ((x % 2 != 0) || (y % 3 != 0)) {
                    CreateSmallPathNode(x, y);
                }
            }
        }

        // Rozszerza polaczenia
        CalculateSmallNodes();

        // Rozszerza polaczenia, second try
        CalculateSmallNodes();

        // Sizes
        pathAsset.size = new Vector2(levelAsset.mapLayers[layerId].layer_width * 2, levelAsset.mapLayers[layerId].layer_height * 3);

        // Tworzymy specjalne kafelki
        layerId = levelAsset.layerId[7];
        // Both stay -1 unless a Start event sets them. A missing event layer returns just below,
        // skipping hammers, items and all level totals.
        pathAsset.startDirection = -1; pathAsset.startNodeId = -1;
        if (layerId == -1) {
            Debug.LogWarning("Nie znaleziono layera: " + MapLayerId.Eventy);
            return;
        }

        // Znajdz tileset
        tileSet = null;
        for (int i = levelAsset.mapTileSets.Length - 1; i >= 0; i--) {
            if (levelAsset.mapTileSets[i].atlas_name == "eventy") {
                tileSet = levelAsset.mapTileSets[i];
                break;
            }
        }
        if (tileSet == null) {
            Debug.LogWarning("Nie znaleziono TileSetu: eventy");
            return;
        }

        // tworzymy 
        for (int y = 0; y < levelAsset.mapLayers[layerId].layer_height; y++) {
            for (int x = 0; x < levelAsset.mapLayers[layerId].layer_width; x++) {
                int id = levelAsset.mapLayers[layerId].tilesId[y * levelAsset.mapLayers[layerId].layer_width + x];
                if (id > 0) {
                    CheckEvent(x, y, id);
                }
            }
        }

        // Check Hammers
        for (int i = 0; i < pathAsset.pathNode.Count; i++) {
            CheckHammerNeed(i);
        }

        // The item layers at indices 5, 11 and 10 are optional, and a missing one is only logged
        // when DebugType.Instantiate is set.
        layerId = levelAsset.layerId[5];
        if (layerId != -1) {
            for (int y = 0; y < levelAsset.mapLayers[layerId].layer_height; y++) {
                for (int x = 0; x < levelAsset.mapLayers[layerId].layer_width; x++) {
                    int id = levelAsset.mapLayers[layerId].tilesId[y * levelAsset.mapLayers[layerId].layer_width + x];
                    if (id > 0) {
                        CheckBall(x, y, id, layerId);
                    }
                }
            }
        } else if (DebugType.Instantiate) {
            Debug.Log("Brak Layera [Kulki]");
        }

        layerId = levelAsset.layerId[11];
        if (layerId != -1) {
            for (int y = 0; y < levelAsset.mapLayers[layerId].layer_height; y++) {
                for (int x = 0; x < levelAsset.mapLayers[layerId].layer_width; x++) {
                    int id = levelAsset.mapLayers[layerId].tilesId[y * levelAsset.mapLayers[layerId].layer_width + x];
                    if (id > 0) {
                        CheckBall(x, y, id, layerId);
                    }
                }
            }
        } else if (DebugType.Instantiate) {
            Debug.Log("Brak Layera [Kulki_Pod]");
        }

        layerId = levelAsset.layerId[10];
        if (layerId != -1) {
            for (int y = 0; y < levelAsset.mapLayers[layerId].layer_height; y++) {
                for (int x = 0; x < levelAsset.mapLayers[layerId].layer_width; x++) {
                    int id = levelAsset.mapLayers[layerId].tilesId[y * levelAsset.mapLayers[layerId].layer_width + x];
                    if (id > 0) {
                        CheckBall(x, y, id, layerId);
                    }
                }
            }
        } else if (DebugType.Instantiate) {
            Debug.Log("Brak Layera [Kulki_Nad]");
        }

        // Other things
        pathAsset.ballCount = ballCount;
        pathAsset.totalScoreCount = totalScoreCount;
        // The number after the first '_' in levelName, plus 32 per chapter. "Level_5" with
        // chapterId 2 gives 5 + 64 = 69, and int.Parse throws if that text is not numeric.
        pathAsset.levelId = int.Parse(levelAsset.levelName.Substring (levelAsset.levelName.IndexOf('_') + 1));
        pathAsset.levelId += levelAsset.chapterId * 32;
        // The summed ball value minus ileNieTrzeba, kept within 0..total. A total of 12 gives 9
        // with 3, and 0 with 20.
        pathAsset.ballReq = Mathf.Clamp(totalScoreCount - ileNieTrzeba, 0, totalScoreCount);
        pathAsset.perfectTime = perfectTime;
        pathAsset.maxScore = 1000;
        pathAsset.endType = levelAsset.exitType;
        pathAsset.min_x = min_X;
        pathAsset.max_x = max_X;
        pathAsset.min_y = min_Y;
        pathAsset.max_y = max_Y;
       
        // Save the path
        var assetPath = Path.Combine(pathDir[levelAsset.chapterId] + "/", levelAsset.levelName + ".asset");
    }

    /// <summary>
    /// For a crush-wall node, looks two cells left and right, the top-left cell of each
    /// neighbouring tile, for another crush-wall node. A match sets needHammer on both the node and
    /// its wall (index 2 right, 0 left) and records the wall's up and down ids. It also clears
    /// isStatic on the "Murki_" objects with those ids, if they exist.
    /// </summary>
    void CheckHammerNeed(int nodeId) {

        if(pathAsset.pathNode[nodeId].crushWall) {

            int width = (int)pathAsset.size.x;

            Vector2 pos = pathAsset.pathNode[nodeId].position;
            // Cell index uses size.x as the row width, the same form stored in pathNodeId.
            int rightNode = pathAsset.pathNodeId.IndexOf((int)pos.y * width + (int)pos.x + 2);
            int leftNode = pathAsset.pathNodeId.IndexOf((int)pos.y * width + (int)pos.x - 2);
            // CheckEvent gives every crushWall node a wall, so this index is valid for wallNode.
            int wallId = pathAsset.pathNode[nodeId].wallNodeId;

            if(rightNode > -1 && pathAsset.pathNode[rightNode].crushWall) {

                pathAsset.pathNode[nodeId].needHammer[2] = true;
                pathAsset.wallNode[wallId].needHammer[2] = true;

                // Ids are tile row times 30 plus the column to the right. A node at tile (4,2)
                // gives up 2 * 30 + 5 = 65 and down 3 * 30 + 5 = 95.
                pathAsset.wallNode[wallId].wallUpId = (int)pathAsset.pathNode[nodeId].localPosition.y * 30 + ((int)pathAsset.pathNode[nodeId].localPosition.x + 1);
                pathAsset.wallNode[wallId].wallDownId = ((int)pathAsset.pathNode[nodeId].localPosition.y + 1) * 30 + ((int)pathAsset.pathNode[nodeId].localPosition.x + 1);
                
                GameObject upWall = GameObject.Find(string.Format("Murki_{0}", pathAsset.wallNode[wallId].wallUpId));
                GameObject downWall = GameObject.Find(string.Format("Murki_{0}", pathAsset.wallNode[wallId].wallDownId));

                if (upWall != null)
                    upWall.isStatic = false;

                if (downWall != null)
                    downWall.isStatic = false;

            } if(leftNode > -1 && pathAsset.pathNode[leftNode].crushWall) {
                
                // This check is not an else branch, so with crushing neighbours on both sides the
                // left ids replace the right ones. Tile (4,2) then ends with 64 and 94.
                pathAsset.pathNode[nodeId].needHammer[0] = true;
                pathAsset.wallNode[wallId].needHammer[0] = true;

                pathAsset.wallNode[wallId].wallUpId = (int)pathAsset.pathNode[nodeId].localPosition.y * 30 + ((int)pathAsset.pathNode[nodeId].localPosition.x + 0);
                pathAsset.wallNode[wallId].wallDownId = ((int)pathAsset.pathNode[nodeId].localPosition.y + 1) * 30 + ((int)pathAsset.pathNode[nodeId].localPosition.x + 0);

                GameObject upWall = GameObject.Find(string.Format("Murki_{0}", pathAsset.wallNode[wallId].wallUpId));
                GameObject downWall = GameObject.Find(string.Format("Murki_{0}", pathAsset.wallNode[wallId].wallDownId));

                if (upWall != null)
                    upWall.isStatic = false;

                if (downWall != null)
                    downWall.isStatic = false;

            }
        }

    }

    /// <summary>
    /// Applies one event tile's properties to the node on its top-left cell. Each known property
    /// name is handled on its own, so one tile can carry several of them.
    /// </summary>
    void CheckEvent(int pos_x, int pos_y, int id) {

        // Properties come from the tileset entry whose id equals the global tile id minus
        // firstgid.
        int tileId = id - tileSet.firstgid;
        int width = levelAsset.mapLayers[layerId].layer_width * 2;
        // Event tiles map to the top-left graph cell of the same tile; an event where no real path
        // node lies (-1) is skipped.
        int nodeId = pathAsset.pathNodeId.IndexOf(pos_y * 3 * width + pos_x * 2);
        if (nodeId == -1) {
            return;
        }


        // Znajdz odpowiedni kafelek w tilesecie
        for (int i = 0; i < tileSet.tile.Length; i++) {

            if (tileSet.tile[i].id == tileId) {
                
                for (int j = 0; j < tileSet.tile[i].property.Length; j++) {
                    
                    // --- Starts
                    // -------------

                    if (tileSet.tile[i].property[j].name == "Start") {
                        // Direction codes follow the connection index order: 0 left, 1 up, 2
                        // right, 3 down. A later Start tile replaces an earlier one.
                        pathAsset.startNodeId = nodeId;
                        if (tileSet.tile[i].property[j]._value == "Right")
                            pathAsset.startDirection = 2;
                        if (tileSet.tile[i].property[j]._value == "Left")
                            pathAsset.startDirection = 0;
                        if (tileSet.tile[i].property[j]._value == "Down")
                            pathAsset.startDirection = 3;
                        if (tileSet.tile[i].property[j]._value == "Up")
                            pathAsset.startDirection = 1;
                    }

                    // --- Power Ups ---
                    // --------------------

                    if (tileSet.tile[i].property[j].name == "Rampa") {
                        // A ramp's cantTurn comes from the path layer in CreatePathNode; here only
                        // the flag and its direction are set.
                        pathAsset.pathNode[nodeId].rampa = true;
                        if (tileSet.tile[i].property[j]._value == "Right")
                            pathAsset.pathNode[nodeId].rampa_direction = Direction.Right;
                        if (tileSet.tile[i].property[j]._value == "Left")
                            pathAsset.pathNode[nodeId].rampa_direction = Direction.Left;
                    }
                    if (tileSet.tile[i].property[j].name == "Tunel") {
                        pathAsset.pathNode[nodeId].tunel = true;
                        if (tileSet.tile[i].property[j]._value == "Up")
                            pathAsset.pathNode[nodeId].rampa_direction = Direction.Up;
                        if (tileSet.tile[i].property[j]._value == "Down")
                            pathAsset.pathNode[nodeId].rampa_direction = Direction.Down;
                    }

                    // --- Other ---
                    // -------------

                    if (tileSet.tile[i].property[j].name == "End") {
                        // Uses the same row times 30 plus column form as the wall ids.
                        pathAsset.pathNode[nodeId].endHex = true;
                        pathAsset.endTileId = (int)pathAsset.pathNode[nodeId].localPosition.y * 30 + (int)pathAsset.pathNode[nodeId].localPosition.x;
                    } if(tileSet.tile[i].property[j].name == "CrushDown") {
                        // Only the first CrushDown on a node creates a wall. Its types are read
                        // from property[0] and property[1] whatever j is, so int.Parse needs
                        // integers in those two slots.
                        pathAsset.pathNode[nodeId].crushWall = true;
                        if(!pathAsset.wallNodeId.Contains(nodeId)) {
                            WallNode wall = new WallNode();
                            wall.crushDownType = int.Parse( tileSet.tile[i].property[0]._value );
                            wall.crushUpType = int.Parse( tileSet.tile[i].property[1]._value );
                            // Dodaj sciane
                            pathAsset.wallNode.Add(wall);
                            // Wezel kolizje
                            pathAsset.pathNode[nodeId].wallNodeId = pathAsset.wallNode.Count - 1;
                            // Id kolizji
                            pathAsset.wallNodeId.Add(nodeId);
                        }
                    } if(tileSet.tile[i].property[j].name == "Ice") {
                        // Offsets in the graph are -1 left, -width up, +1 right and +width down.
                        pathAsset.pathNode[nodeId].Ice = true;

                        int[] connection = new int[4]; 
                        // The same tile's neighbour cells in the graph (left, up, right, down) are
                        // also iced; a cell with no node (-1) is skipped.
                        connection[0] = pathAsset.pathNodeId.IndexOf(pos_y * 3 * width + pos_x * 2 - 1);
                        connection[1] = pathAsset.pathNodeId.IndexOf(pos_y * 3 * width - width + pos_x * 2);
                        connection[2] = pathAsset.pathNodeId.IndexOf(pos_y * 3 * width + pos_x * 2 + 1);
                        connection[3] = pathAsset.pathNodeId.IndexOf(pos_y * 3 * width + width + pos_x * 2);

                        for(int k = 0; k < connection.Length; k++) {
                            // The range check drops the -1 results for cells without a node.
                            if(pathAsset.pathNode.Count > connection[k] && connection[k] >= 0)
                                pathAsset.pathNode[connection[k]].Ice = true;
                        }

                        pathAsset.hasIce = true;

                    } if(tileSet.tile[i].property[j].name == "Teleport") {
                        // Values 1 to 4 pick one of the four lists made in CreatePortalNodes;
                        // portalType keeps the 0-based index.
                        int portalIndex = int.Parse(tileSet.tile[i].property[j]._value) - 1;
                        pathAsset.pathNode[nodeId].portalType = portalIndex;
                        pathAsset.portalNode[portalIndex].portalId.Add(nodeId);  
                    }
                }

            }

        } // end


    }

    /// <summary>
    /// Scanning from the end, returns the first tileset whose firstgid is at most id, and also
    /// stores it in the shared tileSet field. Returns null when id is below every firstgid.
    /// </summary>
    private MapTileSet GetTileSet(int id) {

        for (int i = levelAsset.mapTileSets.Length - 1; i >= 0; i--) {
            if (levelAsset.mapTileSets[i].firstgid <= id) {
                return tileSet = levelAsset.mapTileSets[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Flags the node on an item tile's top-left cell. Only property[0] of the matching entry is
    /// read, so the item kind must be the tile's first property. Every kind except Ball also sets
    /// PowerUp.
    /// </summary>
    void CheckBall(int pos_x, int pos_y, int id, int layerId) {

        // Znajdz TileSet
        tileSet = GetTileSet(id);
        int tileId = id - tileSet.firstgid;
        int width = levelAsset.mapLayers[layerId].layer_width * 2;
        int nodeId = pathAsset.pathNodeId.IndexOf(pos_y * 3 * width + pos_x * 2);

        // Nie znaleziono tilesetu
        if (tileSet == null && DebugType.Other)
            Debug.LogError("[PathCalculate->CheckBall] TileSet not found!");

        // Node stoi na zablokowanym nodzie
        if (nodeId == -1) {
            // An item on a cell without a node is dropped and never counted.
            return;
        }

        // Znajdz staty dla kafelka
        for (int i = 0; i < tileSet.tile.Length; i++) {
            if (tileSet.tile[i].id == tileId) {

                // -- Check Ball state
                // ---------------------
                if (tileSet.tile[i].property[0].name == "Cutoff") {
                    pathAsset.pathNode[nodeId].PowerUp = true;
                    pathAsset.pathNode[nodeId].CutOff = true;
                }

                if (tileSet.tile[i].property[0].name == "Shoes") {
                    pathAsset.pathNode[nodeId].PowerUp = true;
                    pathAsset.pathNode[nodeId].Shoes = true;
                }

                if (tileSet.tile[i].property[0].name == "Hammer") {
                    pathAsset.pathNode[nodeId].PowerUp = true;
                    pathAsset.pathNode[nodeId].Hammer = true;
                }

                if (tileSet.tile[i].property[0].name == "Hourglass") {
                    pathAsset.pathNode[nodeId].PowerUp = true;
                    pathAsset.pathNode[nodeId].Hourglass = true;
                    // Collects the index of each hourglass node, one entry per hourglass tile.
                    pathAsset.timerId.Add(nodeId);
                }

                if (tileSet.tile[i].property[0].name == "Kogut") {
                    pathAsset.pathNode[nodeId].PowerUp = true;
                    pathAsset.pathNode[nodeId].Kogut = true;
                }

                if (tileSet.tile[i].property[0].name == "Skates") {
                    pathAsset.pathNode[nodeId].PowerUp = true;
                    pathAsset.pathNode[nodeId].Skates = true;
                }

                if (tileSet.tile[i].property[0].name == "Ball") {
                    pathAsset.pathNode[nodeId].Ball = true;
                    // A value that fails to parse counts as 1; otherwise it is used as given. "3"
                    // adds 3 to totalScoreCount and 1 to ballCount.
                    if (!int.TryParse(tileSet.tile[i].property[0]._value, out pathAsset.pathNode[nodeId].ballValue)) {
                        pathAsset.pathNode[nodeId].ballValue = 1;
                    }
                    totalScoreCount += pathAsset.pathNode[nodeId].ballValue;
                    ballCount++;
                }

                // -- Ball Event on ramp
                // ---------------------

                if (layerId == levelAsset.layerId[10]) {
                    // Compares the layerId parameter, not the field, to flag items from the layer
                    // at index 10.
                    pathAsset.pathNode[nodeId].ballOnRamp = true;
                }

            }
        }
    }
    
    /// <summary>
    /// Runs after portalNode is created and before any Teleport event indexes into it.
    /// </summary>
    private void CreatePortalNodes() {
        for (int i = 0; i < 4; i++) {
            PortalNode node = new PortalNode();
            node.portalId = new List<int>();
            pathAsset.portalNode.Add(node);
        }
    }

    /// <summary>
    /// Builds a full node from the arrow tileset entry for this tile. With no matching entry,
    /// neither pathNodeId nor pathNode gains an entry, which keeps the two lists aligned. "Left",
    /// "Up", "Right" and "Down" properties open connection 0 to 3 and store the adjacent cell's
    /// index in connectionId.
    /// </summary>
    void CreatePathNode(int pos_x, int pos_y, int id) {
        int tileId = id - tileSet.firstgid;
        int width = levelAsset.mapLayers[layerId].layer_width * 2;

        // Znajdź odpowiednie id
        for (int i = 0; i < tileSet.tile.Length; i++) {
            //Znaleziono kafelek arrow
            if (tileSet.tile[i].id == tileId) {

                // zapisz pathNodeId
                pathAsset.pathNodeId.Add(pos_y * width + pos_x);

                PathNode node = new PathNode();
                // Stores the tile's id within the tileset, not the node's list index.
                node.id = tileId;
                node.position = new Vector2(pos_x, pos_y);
                // Integer division gives tile coordinates: cell (6,3) becomes tile (3,1).
                node.localPosition = new Vector2(pos_x / 2, pos_y / 3);
                node.tileSize = level.tileSize;
                node.emptyNode = false;

                // Znajdz strzalki
                for (int j = 0; j < tileSet.tile[i].property.Length; j++) {

                    // Sprawdz czy istnieja przejscia w poszczegolne strony
                    if (tileSet.tile[i].property[j].name == "Left") {
                        // A value that does not parse as a bool leaves the direction closed.
                        if (!bool.TryParse(tileSet.tile[i].property[j]._value, out node.connection[0])) {
                            node.connection[0] = false;
                        }
                        if(node.connection[0])
                            node.connectionId[0] = pos_y * width + pos_x - 1;
                    }
                    if (tileSet.tile[i].property[j].name == "Up") {
                        if (!bool.TryParse(tileSet.tile[i].property[j]._value, out node.connection[1])) {
                            node.connection[1] = false;
                        }
                        if (node.connection[1])
                            node.connectionId[1] = (pos_y - 1) * width + pos_x;
                    }
                    if (tileSet.tile[i].property[j].name == "Right") {
                        if (!bool.TryParse(tileSet.tile[i].property[j]._value, out node.connection[2])) {
                            node.connection[2] = false;
                        }
                        if (node.connection[2])
                            node.connectionId[2] = pos_y * width + pos_x + 1;
                    }
                    if (tileSet.tile[i].property[j].name == "Down") {
                        if (!bool.TryParse(tileSet.tile[i].property[j]._value, out node.connection[3])) {
                            node.connection[3] = false;
                        }
                        if (node.connection[3])
                            node.connectionId[3] = (pos_y + 1) * width + pos_x;
                    }
                    // --- Check Special
                    if (tileSet.tile[i].property[j].name == "Rampa") {
                        // --- Kula nie moze skrecic na kafelku z Rapma ---
                        node.cantTurn = true;
                    }

                }

                // calculate max and min vars
                if (node.localPosition.x < min_X)
                    min_X = node.localPosition.x;
                if (node.localPosition.x > max_X)
                    max_X = node.localPosition.x;
                if (node.localPosition.y < min_Y)
                    min_Y = node.localPosition.y;
                if (node.localPosition.y > max_Y)
                    max_Y = node.localPosition.y;

                // Dodaj Strony
                int connectionCount = 0;

                for (int k = 0; k < 4; k++)
                    if (node.connection[k])
                        connectionCount++;

                // Three or four open arrows make a crossroad, unless the tile is a ramp. Left,
                // Right and Down open gives a count of 3 and crossRoad true.
                if(connectionCount > 2 && !node.cantTurn)
                    node.crossRoad = true;
                else
                    node.crossRoad = false;

                // A single open arrow on any node marks the whole level with hasOneDirectionPath.
                if (connectionCount == 1)
                    pathAsset.hasOneDirectionPath = true;

                node.connectionCount = connectionCount;
                pathAsset.pathNode.Add(node);
                // Stops at the first matching tileset entry, so each tile adds at most one node.
                break;
            }
        }
    }

    /// <summary>
    /// Adds a connector node with all directions closed. It stays emptyNode unless
    /// CalculateSmallNodes finds a neighbour arrow pointing at it.
    /// </summary>
    void CreateSmallPathNode(int pos_x, int pos_y) {
        int width = levelAsset.mapLayers[layerId].layer_width * 2;

        // zapisz pathNodeId
        pathAsset.pathNodeId.Add(pos_y * width + pos_x);

        PathNode node = new PathNode();
        node.position = new Vector2(pos_x, pos_y);
        node.localPosition = new Vector2(pos_x / 2, pos_y / 3);
        node.tileSize = level.tileSize;
        node.crossRoad = false;
        node.emptyNode = true;
        node.smallNode = true;

        pathAsset.pathNode.Add(node);
    }

    /// <summary>
    /// For each small node, opens a direction when the neighbour behind it points that way: a left
    /// neighbour with connection[2] gives it connection[2]. Its connectionId then holds the list
    /// index of the next node onward, unlike full nodes, which store cell indices.
    /// </summary>
    void CalculateSmallNodes() {
        int width = levelAsset.mapLayers[layerId].layer_width * 2;

        for (int i = 0; i < pathAsset.pathNode.Count; i++) {
            if (pathAsset.pathNode[i].smallNode) {
                int leftNodeId = pathAsset.pathNodeId.IndexOf((int)pathAsset.pathNode[i].position.y * width + (int)pathAsset.pathNode[i].position.x - 1);
                int rightNodeId = pathAsset.pathNodeId.IndexOf((int)pathAsset.pathNode[i].position.y * width + (int)pathAsset.pathNode[i].position.x + 1);
                int upNodeId = pathAsset.pathNodeId.IndexOf((int)(pathAsset.pathNode[i].position.y - 1) * width + (int)pathAsset.pathNode[i].position.x);
                int downNodeId = pathAsset.pathNodeId.IndexOf((int)(pathAsset.pathNode[i].position.y + 1) * width + (int)pathAsset.pathNode[i].position.x);

                // Example: a full node at cell (6,3) with Right open gives small cell (7,3)
                // connection[2], and connectionId[2] becomes the list index of cell (8,3).
                if (leftNodeId >= 0 && pathAsset.pathNode[leftNodeId].connection[2]) {
                    pathAsset.pathNode[i].emptyNode = false;
                    pathAsset.pathNode[i].connection[2] = true;
                    if (rightNodeId >= 0)
                        pathAsset.pathNode[i].connectionId[2] = rightNodeId;
                }
                if (rightNodeId >= 0 && pathAsset.pathNode[rightNodeId].connection[0]) {
                    pathAsset.pathNode[i].emptyNode = false;
                    pathAsset.pathNode[i].connection[0] = true;
                    if (leftNodeId >= 0)
                        pathAsset.pathNode[i].connectionId[0] = leftNodeId;
                }
                if (upNodeId >= 0 && pathAsset.pathNode[upNodeId].connection[3]) {
                    pathAsset.pathNode[i].emptyNode = false;
                    pathAsset.pathNode[i].connection[3] = true;
                    if (downNodeId >= 0)
                        pathAsset.pathNode[i].connectionId[3] = downNodeId;
                }
                if (downNodeId >= 0 && pathAsset.pathNode[downNodeId].connection[1]) {
                    pathAsset.pathNode[i].emptyNode = false;
                    pathAsset.pathNode[i].connection[1] = true;
                    if (upNodeId >= 0)
                        pathAsset.pathNode[i].connectionId[1] = upNodeId;
                }
            }
        }

    }
}
