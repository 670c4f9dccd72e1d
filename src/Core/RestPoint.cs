/*
 * A component that stores a 2D point and a rotation in degrees, with no behaviour.
 */
using UnityEngine;

namespace Core {
    public class RestPoint : MonoBehaviour
    {
        public Vector2 restPoint;
        public float rotationInDegrees;
    }
}
