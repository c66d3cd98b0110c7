/*
 * Reports which edges of a rectangle a point lies exactly on, as a bit mask with one bit per edge,
 * so a corner point sets two flags.
 */
using UnityEngine;

static class BoundsCheck
{
    public static readonly int TOP = 1;
    public static readonly int BOTTOM = 2;
    public static readonly int LEFT = 4;
    public static readonly int RIGHT = 8;

    /// <summary>
    /// Uses exact float equality, so a point just inside an edge yields 0; a point at (xMin, yMax)
    /// returns LEFT | BOTTOM = 12.
    /// </summary>
    public static int Check(Vector2 point, Rect bounds)
    {
        int val = 0;

        if (point.x == bounds.xMin)
            val |= LEFT;

        if (point.x == bounds.xMax)
            val |= RIGHT;

        if (point.y == bounds.yMin)
            val |= TOP;

        if (point.y == bounds.yMax)
            val |= BOTTOM;

        return val;
    }
}
