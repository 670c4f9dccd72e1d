/*
 * Extension helpers for Unity's Vector2 and Vector3 structs. Because the structs are passed by
 * value, the Set methods change a copy and return it, and the caller's variable stays unchanged
 * unless it is reassigned. Lerp clamps alpha to the range 0 to 1 and eases each axis separately
 * through the supplied EasingFunction.Function. Rotate turns a point about an origin in the XY
 * plane.
 */
using UnityEngine;

namespace Library.Extensions
{
    public static class Vector2Extension
    {
        /// <summary>
        /// Scratch value that Lerp fills and returns; the struct is copied on return, so callers
        /// never hold a reference to it.
        /// </summary>
        static Vector2 tmp;
        public static Vector2 SetX(this Vector2 vector2, float newX)
        {
            vector2.x = newX;
            return vector2;
        }

        public static Vector2 SetY(this Vector2 vector2, float newY)
        {
            vector2.y = newY;
            return vector2;
        }

        public static Vector2 SetXY(this Vector2 vector2, float newX, float newY)
        {
            vector2.x = newX;
            vector2.y = newY;
            return vector2;
        }

        public static Vector2 Lerp(Vector2 start, Vector2 end, float alpha, EasingFunction.Function easingFunc)
        {
            // After clamping, an alpha outside the range acts as its nearest end, so alpha 1.5 is
            // treated as 1.
            alpha = Mathf.Clamp01(alpha);

            tmp.x = easingFunc(start.x, end.x, alpha);
            tmp.y = easingFunc(start.y, end.y, alpha);
            return tmp;
        }

        //Method used to rotate a 2D Vectors around a point
        public static Vector2 Rotate(this Vector2 vector2, Vector2 origin, float degrees)
        {
            // Counter-clockwise rotation: shift to the origin, rotate, then shift back. For
            // example, rotating (2,1) about (1,1) by 90° gives t = (1,0), rotated to (0,1), so the
            // result is (1,2), up to float rounding.
            float sin = Mathf.Sin(degrees* Mathf.Deg2Rad);
            float cos = Mathf.Cos(degrees* Mathf.Deg2Rad);

            float tx = vector2.x - origin.x;
            float ty = vector2.y - origin.y;

            vector2.x = cos * tx - sin * ty;
            vector2.y = sin * tx + cos * ty;

            return (vector2 + origin);
        }

    }

    public static class Vector3Extension
    {
        static Vector3 tmp;
        public static Vector3 Clone(this Vector3 vector3)
        {
            // Vector3 is a struct, so this yields the same value a plain assignment would.
            return new Vector3(vector3.x, vector3.y, vector3.z);
        }
        public static Vector3 SetX(this Vector3 vector3, float newX)
        {
            vector3.x = newX;
            return vector3;
        }

        public static Vector3 SetY(this Vector3 vector3, float newY)
        {
            vector3.y = newY;
            return vector3;
        }

        public static Vector3 SetZ(this Vector3 vector3, float newZ)
        {
            vector3.z = newZ;
            return vector3;
        }

        public static Vector3 SetXYZ(this Vector3 vector3, float newX, float newY,float newZ)
        {
            vector3.x = newX;
            vector3.y = newY;
            vector3.z = newZ;
            return vector3;
        }

        public static Vector3 Lerp(Vector3 start, Vector3 end, float alpha,EasingFunction.Function easingFunc) {
            alpha = Mathf.Clamp01(alpha);

            tmp.x = easingFunc(start.x, end.x, alpha);
            tmp.y = easingFunc(start.y, end.y, alpha);
            tmp.z = easingFunc(start.z, end.z, alpha);
            return tmp;
        }

        //Method used to rotate a 3D Vectors around a point
        public static Vector3 Rotate2D(this Vector3 vector3, Vector2 origin, float degrees)
        {
            // The round trip through Vector2 drops z, so the result always has z = 0.
            return (Vector3)(Vector2Extension.Rotate((Vector2)vector3, origin, degrees));
        }
    }
}
