/*
 * Renders the minimap. Every RadarPoint registers itself in a static map, and a coroutine rebuilds
 * a single mesh holding each active point's quad once a second. Update turns the field-of-view
 * sprite every frame to follow the player's heading. Both meshes and point maps are
 * double-buffered: each rebuild writes into the spare one and then swaps.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class Radar : MonoBehaviour
{
    public MeshFilter meshFilter;
    public Transform fieldOfViewSprite;
    public Transform player;
    
    public GameObject radarRoot;

    private Mesh mesh;
    private Mesh meshBuffer;

    private List<Vector3> vertices = new List<Vector3>();
    private List<Vector2> uv = new List<Vector2>();
    private List<int> triangles = new List<int>();

    public Radar()
    {
    }

    #region UnityMessages

    /// <summary>
    /// Static, so shared by every Radar instance and filled by points even while no radar is
    /// enabled.
    /// </summary>
    private static Dictionary<Transform, RadarPoint> points = new Dictionary<Transform, RadarPoint>();
    private static Dictionary<Transform, RadarPoint> pointsBuffer = new Dictionary<Transform, RadarPoint>();
    private void Awake()
    {
        meshFilter = GetComponent<MeshFilter>();
        mesh = new Mesh();
        meshBuffer = new Mesh();
    }

    private void OnEnable()
    {
        StartCoroutine(UpdateRadar());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator<YieldInstruction> UpdateRadar()
    {
        while (true)
        {
            UpdateDotMesh();
            // call UpdateDotMesh not every frame, cause it rebuild all mesh every time
            yield return new WaitForSeconds(1);
        }
    }

    private void Update()
    {
        UpdateFOV();
    }

    #endregion

    #region Building mesh

    void BuildMesh(Mesh m)
    {
        m.Clear();

        // Destroyed objects compare equal to null and are not copied into the buffer, so the swap
        // at the end drops them. Inactive points are kept but not drawn.
        pointsBuffer.Clear();
        
        vertices.Clear();
        uv.Clear();
        triangles.Clear();

        foreach(var pair in points)
        {
            if (pair.Key == null)
                continue;

            if (pair.Value.gameObject.active)
            {
                pair.Value.DrawDot(vertices, uv, triangles, player);
            }
            pointsBuffer.Add(pair.Key, pair.Value);
        }

        // Vertices are set before triangles because triangle indices must refer to existing
        // vertices; the Clear above removed the old ones.
        m.vertices = vertices.ToArray();
        m.uv = uv.ToArray();
        m.triangles = triangles.ToArray();
        m.RecalculateBounds();

        var t = points;
        points = pointsBuffer;
        pointsBuffer = t;
    }

    private void UpdateDotMesh()
    {
        Mesh m = mesh;
        BuildMesh(m);
        
        // The freshly built mesh is shown, and the previously shown one becomes the spare for the
        // next rebuild.
        meshFilter.sharedMesh = m;
        
        mesh = meshBuffer;
        meshBuffer = m;
    }

    private void UpdateFOV()
    {
        float angle = player.transform.eulerAngles.y;
        // The player's yaw about y is applied, negated, as the sprite's local z rotation.
        Vector3 rotBase = new Vector3(0, 0, angle);

        fieldOfViewSprite.transform.localEulerAngles = -rotBase;
    }

    #endregion

    public static void Add(RadarPoint point)
    {
        // Dictionary.Add throws for a transform already present, so a point must be removed, as
        // OnDisable does, before it is added again.
        points.Add(point.transform, point);
    }

    public static void Remove(RadarPoint point)
    {
        points.Remove(point.transform);
    }
}
