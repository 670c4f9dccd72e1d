/*
 * Ties each play-area entity to the nearest InteractiveSystem above it and gives it world bounds.
 * Awake finds that system and registers; OnDestroy passes null so only the unregister runs.
 * SetISystem always leaves the old system before storing and joining the new one, and subclasses
 * extend Register and UnRegister to join further registries. Left, Right, Top and Bottom read the
 * BoxCollider2D bounds. The default handlers return false, so a plain entity takes no released
 * object.
 */
using Core.Systems;
using UnityEngine;

namespace Core.Enitites
{
    /// <summary>
    /// Anything that takes part in a play area: it registers with the InteractiveSystem above it
    /// and can receive released objects.
    /// </summary>
    public class IEntity : MonoBehaviour
    {
        public int id;
        protected InteractiveSystem iSystem;

        protected virtual void Awake()
        {
            SetISystem();
        }

        protected virtual void OnDestroy()
        {
            SetISystem(null);
        }

        public void SetISystem()
        {
            SetISystem(GetComponentInParent<InteractiveSystem>());
        }

        /// <summary>
        /// Registers with the given area (null only unregisters) after leaving a former one.
        /// </summary>
        public virtual void SetISystem(InteractiveSystem iSystem)
        {
            // Passing the system it already has skips UnRegister but still calls Register again
            // below.
            if (this.iSystem && this.iSystem != iSystem)
                UnRegister(this.iSystem);
            this.iSystem = iSystem;
            if (iSystem)
                Register(iSystem);
        }

        protected virtual void Register(InteractiveSystem iSystem)
        {
            iSystem.RegisterIEntity(this);
        }

        protected virtual void UnRegister(InteractiveSystem iSystem)
        {
            iSystem.UnRegisterIEntity(this);
        }

        public InteractiveSystem GetISystem()
        {
            return iSystem;
        }

        public virtual void Init()
        {
        }

        public virtual void OnRegistered()
        {
        }

        public virtual void OnUnRegistered()
        {
        }

        public BoxCollider2D MainCollider
        {
            // Looked up on every access and not cached, so a collider added or removed later is
            // seen at once.
            get { return GetComponent<BoxCollider2D>(); }
        }

        Bounds Bounds
        {
            // Without a collider the bounds are zero-sized at the transform, so Left equals Right
            // and Top equals Bottom, all at the position.
            get { return MainCollider ? MainCollider.bounds : new Bounds(transform.position, Vector3.zero); }
        }

        public float Left { get { return Bounds.min.x; } }
        public float Right { get { return Bounds.max.x; } }
        public float Top { get { return Bounds.max.y; } }
        public float Bottom { get { return Bounds.min.y; } }

        public Vector3 Position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Vector3 LocalPosition
        {
            get { return transform.localPosition; }
            set { transform.localPosition = value; }
        }

        /// <summary>
        /// Returning false lets IObject.OnReleased offer the object to the next entity under it.
        /// </summary>
        public virtual bool OnHandleInteractee(IObject interactee)
        {
            return false;
        }

        /// <summary>
        /// Returning true ends IObject.OnReleased at once, before any entity is asked to take the
        /// object.
        /// </summary>
        public virtual bool OnObstructInteractee(IObject interactee)
        {
            return false;
        }

        public virtual void OnChildAttached(IEntity child)
        {
        }

        public virtual void OnChildRemoved(IEntity child)
        {
        }
    }
}
