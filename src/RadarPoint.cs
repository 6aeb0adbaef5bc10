/*
 * A marker shown on the radar. Enabling picks the texture cell for its icon and registers it with
 * Radar; disabling unregisters it. DrawDot, called during Radar's mesh rebuild, appends a square
 * of side 2×radius centred on the point's position relative to the player, or nothing when the
 * point is out of range.
 */
using UnityEngine;
using System.Collections.Generic;

public class RadarPoint : MonoBehaviour
{
    public enum Icon
    {
        SpawnPoint,
        BedPoint,
        SpawnerRed,
        SpawnerGreen,
        NPC,
        EvilMob,
        GoodMob
    }

    public Icon icon;
    public Rect uv;

    public float radius = 15;
    public float maxDistance = 100;
    public float maxYDistance = 20;

    /// <summary>
    /// Each icon value overwrites uv with a one-by-one cell at integer coordinates.
    /// </summary>
    void Start()
    {
        if (icon == Icon.SpawnPoint)
        {
            uv = new Rect(1, 0, 1, 1);
        }
        if (icon == Icon.BedPoint)
        {
            uv = new Rect(0, 1, 1, 1);
        }
        if (icon == Icon.SpawnerRed)
        {
            uv = new Rect(2, 0, 1, 1);
        }
        if (icon == Icon.SpawnerGreen)
        {
            uv = new Rect(1, 2, 1, 1);
        }
        if (icon == Icon.NPC)
        {
            uv = new Rect(0, 0, 1, 1);
        }
        if (icon == Icon.EvilMob)
        {
            uv = new Rect(2, 2, 1, 1);
        }
        if (icon == Icon.GoodMob)
        {
            uv = new Rect(1, 1, 1, 1);
        }
    }

    public virtual void DrawDot(List<Vector3> vertices, List<Vector2> uv, List<int> triangles, Transform player)
    {
        Vector3 vertex = transform.position - player.position;
        
        // Comparing squares avoids a square root. With maxDistance 100, an offset of (60, 0, 90)
        // has squared length 11700 > 10000, so it is skipped.
        if (maxDistance * maxDistance < vertex.sqrMagnitude)
            return;
        // Height has its own limit on top of the spherical distance check.
        if (Mathf.Abs(vertex.y) > maxYDistance)
            return;
        
        Rect resultUv = this.uv;
        int index = vertices.Count;

        vertices.Add(new Vector3(vertex.x - radius, vertex.z - radius, 0));
        vertices.Add(new Vector3(vertex.x - radius, vertex.z + radius, 0));
        vertices.Add(new Vector3(vertex.x + radius, vertex.z + radius, 0));
        vertices.Add(new Vector3(vertex.x + radius, vertex.z - radius, 0));
        
        uv.Add(new Vector2(resultUv.xMin, resultUv.yMin));
        uv.Add(new Vector2(resultUv.xMin, resultUv.yMax));
        uv.Add(new Vector2(resultUv.xMax, resultUv.yMax));
        uv.Add(new Vector2(resultUv.xMax, resultUv.yMin));


        triangles.Add(index + 0);
        triangles.Add(index + 1);
        triangles.Add(index + 2);

        triangles.Add(index + 0);
        triangles.Add(index + 2);
        triangles.Add(index + 3);
    }

    void OnEnable()
    {
        // Start is called here so uv is set before registration, since OnEnable runs before Unity
        // calls Start.
        Start();
        Radar.Add(this);
    }

    void OnDisable()
    {
        Radar.Remove(this);
    }
}
