/*
 * Works out the main camera's orthographic bounds once, in the static constructor, and exposes its
 * corners, edges, centre and size. The values are fixed on first access, so a later move, resize
 * or aspect change is not reflected.
 */
using UnityEngine;

public static class CameraEdges
{
    private static Bounds bounds;
    static CameraEdges()
    {
        // The corners come from the min and max of the bounds, so top is max.y. For example,
        // centre (0, 0) and size 10 by 6 give topLeft (-5, 3).
        bounds = Camera.main.OrthographicBounds();
        topLeft = new Vector2(bounds.min.x, bounds.max.y);
        bottomLeft = new Vector2(bounds.min.x, bounds.min.y);
        topRight = new Vector2(bounds.max.x, bounds.max.y);
        bottomRight = new Vector2(bounds.max.x, bounds.min.y);
    }

    public static Vector2 topLeft { get; private set; }
    public static Vector2 topRight { get; private set; }
    public static Vector2 bottomLeft { get; private set; }
    public static Vector2 bottomRight { get; private set; }
    public static float top { get { return topLeft.y; } }
    public static float left { get { return topLeft.x; } }
    public static float right { get { return bottomRight.x; } }
    public static float bottom { get { return bottomRight.y; } }
    public static Vector2 center { get { return bounds.center; } }
    public static Vector2 size { get { return bounds.size; } }
}
