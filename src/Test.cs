/*
 * Each frame, draws the outline where viewCamera's view meets the plane y = 0. It casts rays
 * through the four viewport corners and intersects each with that plane. The outline is skipped
 * whenever any ray misses, such as when the camera looks above the horizon.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    public Camera viewCamera;

    void Update()
    {
        Vector3[] corners;
        if (GetPlaneCorners(Vector3.up, Vector3.zero, viewCamera, out corners))
        {
            Debug.DrawLine(corners[0], corners[1], Color.red);
            Debug.DrawLine(corners[1], corners[2], Color.red);
            Debug.DrawLine(corners[2], corners[3], Color.red);
            Debug.DrawLine(corners[3], corners[0], Color.red);
        }
    }

    /// <summary>
    /// Gets the plane corners as hit by rays going out to the four edges of the camera's field of view. Corners are ordered clockwise bottom-left, bottom-right, top-right, top-left.
    /// </summary>
    /// <param name="normal">The normal of the plane</param>
    /// <param name="planePoint">A point on the plane</param>
    /// <param name="camera">The camera to get the field of view from</param>
    /// <param name="corners">The corners of the plane as hit by rays from the four corners of the camera.</param>
    /// <returns>True if all four rays hit the plane, false otherwise.</returns>
    public static bool GetPlaneCorners(Vector3 normal, Vector3 planePoint, Camera camera, out Vector3[] corners)
    {
        Plane plane = new Plane(normal, planePoint);
        return GetPlaneCorners(ref plane, camera, out corners);
    }
    public static bool GetPlaneCorners(ref Plane plane, Camera camera, out Vector3[] corners)
    {
        Ray bl = camera.ViewportPointToRay(new Vector3(0, 0, 1));
        Ray br = camera.ViewportPointToRay(new Vector3(1, 0, 1));
        Ray tl = camera.ViewportPointToRay(new Vector3(0, 1, 1));
        Ray tr = camera.ViewportPointToRay(new Vector3(1, 1, 1));

        corners = new Vector3[4];

        // The || chain stops at the first miss and leaves later corners at their zero default, so
        // callers must check the result before using the array.
        if (!GetRayPlaneIntersection(ref plane, bl, out corners[0]) ||
            !GetRayPlaneIntersection(ref plane, br, out corners[1]) ||
            !GetRayPlaneIntersection(ref plane, tr, out corners[2]) ||
            !GetRayPlaneIntersection(ref plane, tl, out corners[3]))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gets the intersection of the ray with a plane.
    /// </summary>
    /// <param name="plane">The plane</param>
    /// <param name="ray">The ray</param>
    /// <param name="intersection">The intersection. Set to Vector3.zero if the function returns false.</param>
    /// <returns>True if the ray intersects the plane, false otherwise.</returns>
    public static bool GetRayPlaneIntersection(ref Plane plane, Ray ray, out Vector3 intersection)
    {
        float dist;
        // Plane.Raycast returns false when the ray is parallel to the plane or points away from
        // it.
        if (!plane.Raycast(ray, out dist))
        {
            intersection = Vector3.zero;
            return false;
        }

        // Only hits in front of the ray origin are accepted.
        if (dist >= 0)
        {
            // Example: a ray from (0,10,0) pointing straight down hits the plane y=0 at dist 10,
            // giving (0,0,0).
            intersection = ray.origin + (dist * ray.direction.normalized);
            return true;
        }

        intersection = Vector3.zero;
        return false;
    }
    /// <summary>
    /// Convenience overload that builds the plane from a normal and a point on it.
    /// </summary>
    public static bool GetRayPlaneIntersection(Vector3 normal, Vector3 planePoint, Ray ray, out Vector3 intersection)
    {
        Plane plane = new Plane(normal, planePoint);
        return GetRayPlaneIntersection(ref plane, ray, out intersection);
    }
}
