/*
 * Draws a bed marker that, unlike the base dot, never vanishes with distance. When the bed lies
 * beyond maxDistance on x or z, the marker is pinned to the radar edge and drawn with arrowUv.
 * angle rotates which corner offset each vertex receives, turning the arrow in 90° steps while the
 * UVs keep a fixed order. Diagonal cases use a diamond shape, and a bed in range horizontally but
 * too far up or down gets an up or down arrow.
 */
using UnityEngine;
using System.Collections.Generic;

public class BedPoint : RadarPoint
{    
    public Rect arrowUv;

    public override void DrawDot(List<Vector3> vertices, List<Vector2> uv, List<int> triangles, Transform player)
    {
        Vector3 vertex = transform.position - player.position;

        Rect resultUv = this.uv;
        int offsetX = 0;
        int offsetZ = 0;

        Vector3[] offsets = new[]
        {
            new Vector3(-radius, -radius, 0),
            new Vector3(-radius, radius, 0),
            new Vector3(radius, radius, 0),
            new Vector3(radius, -radius, 0)
        };

        Vector3[] diamondOffsets = new[]
        {
            new Vector3(-radius, 0, 0),
            new Vector3(0, radius, 0),
            new Vector3(radius, 0, 0),
            new Vector3(0, -radius, 0)
        };
        
        int angle = 0;
        
        // With maxDistance 100 and a bed at relative x = -150, z = 20, offsetX becomes -1, angle
        // becomes 1 and x is clamped to -100, putting the arrow on the left edge. The z checks run
        // after the x checks, and the corner block below overrides both.
        if (vertex.x < -maxDistance)
        {
            offsetX = -1;
            angle = 1;
        }
        if (vertex.x > maxDistance)
        {
            offsetX = 1;
            angle = 3;
        }
        if (vertex.z < -maxDistance)
        {
            offsetZ = -1;
            angle = 0;
        }
        if (vertex.z > maxDistance)
        {
            offsetZ = 1;
            angle = 2;
        }

        if (vertex.x < -maxDistance && vertex.z < -maxDistance)
        {
            angle = 0;
        }
        if (vertex.x < -maxDistance && vertex.z > maxDistance)
        {
            angle = 1;
        }
        if (vertex.x > maxDistance && vertex.z > maxDistance)
        {
            angle = 2;
        }
        if (vertex.x > maxDistance && vertex.z < -maxDistance)
        {
            angle = 3;
        }

        
        vertex.x = Mathf.Clamp(vertex.x, -maxDistance, +maxDistance);
        vertex.z = Mathf.Clamp(vertex.z, -maxDistance, +maxDistance);

        if (offsetX != 0 || offsetZ != 0)
        {
            resultUv = arrowUv;
        }
        // Being out of range on both axes switches to diamond offsets so the arrow tip points
        // toward a corner.
        if (offsetX != 0 && offsetZ != 0)
        {
            offsets = diamondOffsets;
        }

        // The vertical arrow is only considered when the marker sits inside the horizontal range.
        if (offsetX == 0 && offsetZ == 0)
        {
            if (vertex.y < -maxYDistance)
            {
                resultUv = arrowUv;
                angle = 0;
            }
            else if (vertex.y > maxYDistance)
            {
                resultUv = arrowUv;
                angle = 2;
            }
        }

        int index = vertices.Count;
        // Relative x and z become the mesh's x and y, giving a top-down view in the radar's plane.
        Vector3 offset = new Vector3(vertex.x, vertex.z);

        for (int i = 0; i < 4; ++i)
        {
            // &3 wraps i+angle into 0..3; angle 2 takes offsets in the order 2, 3, 0, 1, a half
            // turn.
            vertices.Add(offset + offsets[(i+angle)&3]);
        }

        uv.Add(new Vector2(resultUv.xMin, resultUv.yMin));
        uv.Add(new Vector2(resultUv.xMin, resultUv.yMax));
        uv.Add(new Vector2(resultUv.xMax, resultUv.yMax));
        uv.Add(new Vector2(resultUv.xMax, resultUv.yMin));


        // index was read before the vertices were added, so these triangles point at this dot's
        // own four vertices.
        triangles.Add(index + 0);
        triangles.Add(index + 1);
        triangles.Add(index + 2);

        triangles.Add(index + 0);
        triangles.Add(index + 2);
        triangles.Add(index + 3);
    }
}
