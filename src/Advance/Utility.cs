using System.Collections.Generic;
using UnityEngine;

public static class Utility
{
    /// <summary>
    /// The first T on the transform itself or on one of its parents; null if none has one.
    /// </summary>
    public static T FindUpwards<T>(Transform transform) where T : Component
    {
        return transform.GetComponentInParent<T>();
    }

    /// <summary>
    /// A random value from range.x to range.y.
    /// </summary>
    public static float RandomValue(Vector2 range)
    {
        return Random.Range(range.x, range.y);
    }

    /// <summary>
    /// A uniformly random point on the mesh surface, in mesh-local space: triangle k is picked with
    /// probability surfacePerTriangle[k] / totalSurface, then a uniform point inside it.
    /// </summary>
    public static Vector3 RandomMeshPointWeighted(Mesh mesh, List<float> surfacePerTriangle, float totalSurface)
    {
        float pick = Random.value * totalSurface;
        int triangle = 0;
        while (triangle < surfacePerTriangle.Count - 1 && pick >= surfacePerTriangle[triangle])
        {
            pick -= surfacePerTriangle[triangle];
            triangle++;
        }

        Vector3[] vertices = mesh.vertices;
        int[] triangles = mesh.triangles;
        Vector3 a = vertices[triangles[triangle * 3]];
        Vector3 b = vertices[triangles[triangle * 3 + 1]];
        Vector3 c = vertices[triangles[triangle * 3 + 2]];

        // A point in the parallelogram on ab and ac, folded back into the triangle when it falls
        // in the other half.
        float u = Random.value, v = Random.value;
        if (u + v > 1f)
        {
            u = 1f - u;
            v = 1f - v;
        }
        return a + (b - a) * u + (c - a) * v;
    }
}
