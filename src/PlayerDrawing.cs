/*
 * Turns the plane game into a drawing game. Flying near target points taken from a picture marks
 * them as painted, while the plane's path is recorded as smoke lines shown on a miniature. Update
 * marks each target point within reach, starts a stroke 0.2 s later through StartDrawing, and ends
 * the stroke when the plane is near no target. DrawingSpace trigger events add points while a
 * stroke is open. DrawMiniature builds LineRenderers under PictureMini and checks the painted
 * percentage, which wins above 98. GameInit resets all of this between rounds.
 */
using UnityEngine;
using System;

public class PlayerDrawing : PlayerBase
{
    /// <summary>
    /// Painted percentage that must be exceeded to win, so 99 or more after rounding down.
    /// </summary>
    private const int FIN_PROC = 98;
    public ParticleSystem smokeParticle;
    public ParticleSystem smokePaintParticle;    
    bool enableDrawing = false;
    public Material smokeMaterial;
    public DrawingSpace PictureSpace;
    public RasterToVec VectorsSpace;
    public Transform PictureMini;
    public SpriteText procent;
    /// <summary>
    /// One stroke, stored as world XY positions in the order they were flown.
    /// </summary>
    public struct Line
    {
        public Vector2[] points;
    }
    public Line[] lines = new Line[0];
    GameObject[] canvas = new GameObject[0];
    /// <summary>
    /// One flag per target point in VectorsSpace.vectors, so each point is counted in painted only
    /// once.
    /// </summary>
    bool[] paintedVectors = new bool[0]; 
    /// <summary>
    /// Index of the first line that DrawMiniature still has to build.
    /// </summary>
    int lastline = 0;
    int painted = 0;
    int painted_bad = 0;
    bool fin = false;

    protected override void Start()
    {
        base.Start();
        PictureSpace.OnPlayerTriggerStay += StayInDrawingSpace;
        PictureSpace.OnPlayerTriggerEnter += EnterDrawingSpace;
        PictureSpace.OnPlayerTriggerExit += ExitDrawingSpace;
    }

    public override void GameInit()
    {
        base.GameInit();        
        smokePaintParticle.enableEmission = false;
        smokeParticle.enableEmission = true;

        lastline = 0;
        lines = new Line[0];
        paintedVectors = new bool[0];
        Array.Resize(ref paintedVectors, VectorsSpace.vectors.Length + 1);
        // Miniature strokes from the previous round are destroyed before the array is cleared.
        for (int i = 0; i < canvas.Length; i++)
        {
            GameObject go = canvas[i];
            if (go != null)
                UnityEngine.Object.Destroy(go);
        }        
        canvas = new GameObject[0];
        painted = 0;
        fin = false;
        procent.Text = "0";
        enableDrawing = false;
    }

    /// <summary>
    /// Drawing rounds have no gates to check.
    /// </summary>
    protected override void PenaltyWaypoints()
    {        
    }

    void StayInDrawingSpace()
    {
        if (PictureSpace.inRange && enableDrawing)
        {
            int line = lines.Length - 1;
            if (lines.Length == 0)
                return;
            // A new point is added only after the plane has moved more than precision from the
            // previous one, which keeps the stroke sparse.
            if (Vector2.Distance(lines[line].points[lines[line].points.Length - 1], GetVector2(transform.position)) > VectorsSpace.precision)
            {
                AddPoint(ref lines[line]);
            }
        }
    }
    void EnterDrawingSpace()
    {
        if (enableDrawing && lines.Length > 0)
            AddPoint(ref lines[lines.Length - 1]);
    }
    void ExitDrawingSpace()
    {
        if (enableDrawing && lines.Length > 0)
        {
            AddPoint(ref lines[lines.Length - 1]);
            // Ratio of the miniature's size to the drawing area's size, used both as the line
            // width and to shrink world offsets onto the miniature.
            float scale = PictureMini.localScale.x / PictureSpace.transform.localScale.x;
            DrawMiniature(scale);
        }
    }

    protected override void Update()
    {
        base.Update();

        // Painting is counted only while the plane is controllable.
        if (!controlable)
            return;

        bool paintable = false;
        for (int i = 0; i < VectorsSpace.vectors.Length; i++)
        {
            Vector2 v = VectorsSpace.vectors[i];
            // The reach is slightly larger than the point spacing used when the points were made,
            // and several points can be marked in one frame.
            if (Vector2.Distance(v, GetVector2(transform.position)) < VectorsSpace.precision * 1.1f)
            {
                if (!paintedVectors[i])
                {
                    paintedVectors[i] = true;
                    painted++;
                }
                paintable = true;
            }            
        }

        if (paintable)
        {
            if (!enableDrawing)
            {
                // The short delay stops brief passes from starting a stroke; leaving the points
                // before it fires cancels it in the branch below.
                Invoke("StartDrawing", 0.2f);
                enableDrawing = true;
            }
            //break flying                
            engine_speed = Mathf.Lerp(engine_speed, max_speed * 0.7f, Time.deltaTime * 3f);
        }
        else 
        if (enableDrawing)
        {
            // Leaving the points ends the stroke. The smoke switches back, the pending start is
            // cancelled, a closing point is added and the miniature is rebuilt.
            smokePaintParticle.enableEmission = false;
            smokeParticle.enableEmission = true;
            enableDrawing = false;
            CancelInvoke("StartDrawing");

                if (PictureSpace.inRange && lines.Length > 0)
                    AddPoint(ref lines[lines.Length - 1]);
                float scale = PictureMini.localScale.x / PictureSpace.transform.localScale.x;
                DrawMiniature(scale);
        }  
    }
    protected override void ForceStraightFly()
    {
        // Nothing is done here before the win.
        if (fin)
        {
            NoFlip(0.1f);
            TurnCalc();
        }
    }

    void StartDrawing()
    {
        smokePaintParticle.enableEmission = true;
        smokeParticle.enableEmission = false;
        //add new line
        AddLine();
    }

    void AddLine()
    {
        int size = lines.Length;
        // Arrays grow one element at a time. The new line starts empty and gets its first point
        // only if the plane is inside the drawing area.
        Array.Resize(ref lines, size + 1);
        lines[size] = new Line();
        lines[size].points = new Vector2[0];
        //add first point
        if (PictureSpace.inRange)
        {
            AddPoint(ref lines[size]);
        }
    }
    Vector2 GetVector2(Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }
    Vector2 MinusPicturePos(Vector2 v)
    {
        return new Vector2(v.x - PictureSpace.transform.position.x, v.y - PictureSpace.transform.position.y);
    }
    /// <summary>
    /// Passed by ref so that the resized points array is stored back into the Line struct held in
    /// the lines array; a copy of the struct would lose it.
    /// </summary>
    void AddPoint(ref Line line)
    {
        int size = line.points.Length;
        Array.Resize(ref line.points, size + 1);
        line.points[size] = GetVector2(transform.position);
    }   

    protected override void Controls(Vector2 dir)
    {
        base.Controls(dir);
    }

    protected override void TurnCalc()
    {
        base.TurnCalc();
        // Adds an extra turn that shrinks as engine speed nears max_speed. At the 0.7 of max_speed
        // reached while painting, the factor is 0.3, so the plane turns more while it is slow.
        angle -= turn_speed * turn * (1f - engine_speed / max_speed) * sensetivity;
    }

    public void DrawMiniature(float scale)
    {
        Array.Resize(ref canvas, lines.Length);
        // Only lines added since the last redraw, and a line still being drawn at it, get a new
        // LineRenderer, and lastline tracks that boundary.
        for (int j = lastline; j < lines.Length; j++)
        {
            // Any earlier object at this index, kept while its line was still open, is replaced.
            if (canvas[j] != null)
                UnityEngine.Object.Destroy(canvas[j]);
            canvas[j] = new GameObject("canvas");
            canvas[j].transform.parent = PictureMini.transform;
            canvas[j].layer = PictureMini.gameObject.layer;
            canvas[j].transform.localPosition = new Vector3(0f, 0f, -1f);
            // Undoes the drawing area's rotation so the strokes line up with the miniature.
            canvas[j].transform.localEulerAngles = -PictureSpace.transform.localEulerAngles;
            LineRenderer lr = canvas[j].AddComponent<LineRenderer>();
            lr.SetVertexCount(lines[j].points.Length);
            lr.SetWidth(scale, scale);
            lr.useWorldSpace = false;
            lr.material = smokeMaterial;            
            for (int i = 0; i < lines[j].points.Length; i++)
            {
                // World points become offsets from the drawing area's position, scaled onto the
                // miniature. With a scale of 0.1, an offset of (20, 5) becomes (2, 0.5).
                Vector2 v = MinusPicturePos(lines[j].points[i]);
                lr.SetPosition(i, new Vector3(v.x * scale, v.y * scale, 0f));
            }
        }
        // While a stroke is still open, its line is left to be rebuilt on the next call.
        lastline = enableDrawing ? lines.Length - 1 : lines.Length;
        procent.Text = PaintedProc().ToString();
        if (PaintedProc() > FIN_PROC)
        {
            MiniGameDraw.instance.Winscene();
            fin = true;
        }
    }

    int PaintedProc()
    {
        // painted as a whole percentage of all target points, rounded down: 25 of 50 gives 50.
        return (int)(((float)painted / (VectorsSpace.vectors.Length + painted_bad)) * 100f);
    }
}
