/*
 * Turns integer grid coordinates into a Vector3 on the z = 0 plane.
 */
using UnityEngine;

public static class VectorUtils
{
    public static Vector3 CoordsToVector3(this Vector2Int vector)
    {
        return new Vector3(vector.x, vector.y, 0);
    }
}
