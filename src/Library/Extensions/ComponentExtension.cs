using UnityEngine;

namespace Library.Extensions
{
    public static class ComponentExtension
    {
        /// <summary>
        /// Finds the direct child of that name with a T, adding what is missing. Returns true
        /// when the child had to be made, so the caller can place it.
        /// </summary>
        public static bool FetchComponentInChild<T>(this Transform transform, string name, out T component) where T : Component
        {
            var child = transform.Find(name);
            bool made = !child;
            if (made)
                child = new GameObject(name).transform;
            component = child.GetComponent<T>() ?? child.gameObject.AddComponent<T>();
            return made;
        }

        /// <summary>
        /// Copies offset and shape: size between boxes, radius between circles.
        /// </summary>
        public static void CopyFrom(this Collider2D collider, Collider2D source)
        {
            collider.offset = source.offset;
            if (collider is BoxCollider2D && source is BoxCollider2D)
                (collider as BoxCollider2D).size = (source as BoxCollider2D).size;
            if (collider is CircleCollider2D && source is CircleCollider2D)
                (collider as CircleCollider2D).radius = (source as CircleCollider2D).radius;
        }
    }
}
