using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PathNode {

    // --- Ustawienia specjalne ----------------------------------------------

    public bool Skates;       

    public bool endHex;            

    // kulka nie moze skrecic w na polu
    public bool cantTurn;    

    // kafelki kamienia do zablokowania/zdlawienia
    public bool crushWall;                 


    // --- Moce --------------------------------------------------------------

    // tunnel
    public bool tunel;         

    // specjalny kierunek dla tunalu
    public Direction tunel_direction = Direction.None;
    
    // ramp
    public bool rampa;

    // specjanly kierunek dla rampy
    public Direction rampa_direction = Direction.None;

    // ice
    public bool Ice;                      

    public bool Shoes;     

    // portale
    public int portalType = -1;                


    // --- Przerdmioty -------------------------------------------------------

    public bool PowerUp;

    // cutoff
    public bool CutOff;     

    // hammer
    public bool Hammer;                            

    // klepsydra
    public bool Hourglass;     
                         
    public bool Kogut;      

    // kulka na kafelku 
    public bool Ball;
    
    // ballValue - wartosc kulki
    public int ballValue = 1;       

    public bool ballOnRamp;                


    // --- Pozycja, polaczenie i inne variablei ------------------------------ 

    // Id wezla
    public int id;

    public int wallNodeId = -1;     

    // lista polaczen
    public bool[] connection = new bool[4];
    
    // lista polaczonych wezlow
    public int[] connectionId = new int[4];

    // polaczeni
    public int connectionCount;

    // wielme kafelka
    public float tileSize;

    // kafelki przecinajace sie
    public bool crossRoad;
    /// <summary>
    /// Set only for plain tiles with more than two exits.
    /// </summary>
    public bool IsCrossRoad {
        get {
            return crossRoad;
        }
    }

    // pozycja na mapie
    public Vector2 position = Vector2.zero;
    
    // pozycja lokalna
    public Vector2 localPosition = Vector2.zero;
    /// <summary>
    /// World position: each grid step is half a tile in x, and in z a third of a tile scaled by
    /// sqrt(2), negated so grid y grows away from the camera.
    /// </summary>
    public Vector3 Position {
        get {
            return new Vector3(position.x * tileSize * 0.5f + 0.5f * tileSize, 
                               0,
                               -position.y * Mathf.Sqrt(2) * tileSize * 0.33333f - 0.5f * tileSize * Mathf.Sqrt(2)
                               );
        }
    }

    // Wezel na ktorym nie koniecznie mozna sie zatrzymac
    public bool smallNode = false;
    /// <summary>
    /// True until a real tile or a neighbour's arrow fills the node.
    /// </summary>
    public bool emptyNode = true;

    // Czy potrzebny jest czekan do przejscia
    public bool[] needHammer = new bool[4] ;

    /// <summary>
    /// Every direction starts closed, with -1 as the "no neighbour" id.
    /// </summary>
    public PathNode() {
        for (int i = 0; i < 4; i++) {
            connection[i] = false;
            connectionId[i] = -1;
        }
    }
}

[System.Serializable]
public class WallNode {

    public int wallUpId;
    public int wallDownId;

    public int crushDownType;
    public int crushUpType;

    // Potrzebny hamer do zdarcia
    public bool[] needHammer = new bool[4];
}

[System.Serializable]
public class PortalNode {

    // liste portali dla danego koloru
    public List<int> portalId;
}

/// <summary>
/// Output graph of one level; pathNode and pathNodeId share indices, so an index found in
/// pathNodeId addresses pathNode.
/// </summary>
public class PathAsset:ScriptableObject {

    // --- Variable
    public int levelId;
    public List<PathNode> pathNode;
    public List<int> pathNodeId;
    public int startNodeId;
    public int startDirection;
    public int endTileId;
    public int endType = 1;
    /// <summary>
    /// Tile bounds of the real tiles; -1 means not computed.
    /// </summary>
    public float min_x = -1;
    public float max_x = -1;
    public float min_y = -1;
    public float max_y = -1;
    public Vector2 size;

    public bool hasIce;

    // Zawiera wszystkie sciany
    public List<WallNode> wallNode;
    // indexy kafelkow
    public List<int> wallNodeId;
    /// <summary>
    /// Sum of ball values, while ballCount counts the balls.
    /// </summary>
    public int totalScoreCount;
    public int ballCount;
    public bool hasOneDirectionPath;
    // ID wszystkich portalow
    public List<PortalNode> portalNode;
    // ID klepsydr
    public List<int> timerId;

    // --- Cele poziomu ---
    // ile kulek trzeba zebrac
    public int ballReq;
    
    // progi gwiazd
    public int perfectTime;
    public int maxScore;
}
