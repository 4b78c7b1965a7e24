/*
 * Maps a collision contact normal to one of four side codes. When gravity points up, the mapping
 * flips, so TOP and BOTTOM stay relative to the player's gravity.
 */
using UnityEngine;

public static class ColliderDirection {
    public static MapRotater mapRotater = GameObject.Find("Map").GetComponent<MapRotater>();

    /// <summary>
    /// LEFT and RIGHT are -1 and 1 so callers can multiply them into a signed sideways push; BOTTOM
    /// is 0 and TOP is 2.
    /// </summary>
    public static int LEFT = -1;
    public static int RIGHT = 1;
    public static int BOTTOM = 0;
    public static int TOP = 2;

    /// <summary>
    /// With normal gravity, a normal of (0, 0.8, 0) gives BOTTOM and (0.3, 0, 0) gives LEFT; any y
    /// from -0.5 to 0.7 falls through to the sign test on x.
    /// </summary>
    public static int getColliderDirection(Vector3 normal) {
        if (Physics.gravity.y < 0) {
            if (normal.y < -0.5f) {
                return ColliderDirection.TOP;
            }
            else if (0.7f < normal.y) {
                return ColliderDirection.BOTTOM;
            }
            else if (normal.x <= 0) {
                return ColliderDirection.RIGHT;
            }
            else {
                return ColliderDirection.LEFT;
            }
        }
        else {
            Debug.Log(normal.y);
            if (normal.y > 0.5f) {
                return ColliderDirection.TOP;
            }
            else if (normal.y < -0.7f) {
                return ColliderDirection.BOTTOM;
            }
            else if (normal.x <= 0) {
                return ColliderDirection.LEFT;
            }
            else {
                return ColliderDirection.RIGHT;
            }
        }
    }
}
