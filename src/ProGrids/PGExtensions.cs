using UnityEngine;


namespace ProGrids
{
    /// <summary>
    /// Holds extension methods.
    /// </summary>
    public static class PGExtensions
    {
        /// <summary>
        /// Sees if transform array contains a transform
        /// </summary>
        public static bool Contains(this Transform[] t_arr, Transform t)
        {
            // Linear scan using Unity's overloaded ==, so a destroyed Transform compares equal to
            // null. An empty array returns false.
            for (int i=0; i<t_arr.Length; i++)
            {                
                if (t_arr[i] == t)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sum the vector.
        /// </summary>
        public static float Sum(this Vector3 v)
        {
            // Adds x, y and z. For (1, -2, 3) the result is 2.
            return v[0] + v[1] + v[2];
        }
        
        /// <summary>
        /// Sees if point is in frustum.
        /// </summary>
        public static bool InFrustum(this Camera cam, Vector3 point)
        {
            // Viewport x and y run 0..1 across the view, and z is depth in front of the camera, so
            // a negative z means the point is behind it.
            Vector3 screenPoint = cam.WorldToViewportPoint(point);
            bool onScreen = screenPoint.x >= 0.0f && screenPoint.x <= 1.0f && 
                            screenPoint.y >= 0.0f && screenPoint.y <= 1.0f && screenPoint.z >= 0.0f;
            return onScreen;
        }                
    }
}
