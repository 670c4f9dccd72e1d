/*
 * Makes an entity draggable and decides where it lands. OnPointerDown records the pointer and grab
 * offset, detaches the object to the area and lifts it to the drag z; IUpdate then pulls it toward
 * the finger each frame; OnPointerUp clears the pointer and runs OnReleased. OnReleased gathers
 * the entities overlapping its bounds, lets any obstruct, then offers it to those whose id passes
 * onReleaseFilter, and falls back to the main ground. SetParent keeps the children lists of parent
 * objects in step and notifies both parents. Registration also maps the touch collider to this
 * object, which the input system uses to resolve raycast hits.
 */
using System;
using System.Collections.Generic;
using Core.Systems;
using Library.Extensions;
using UnityEngine;

namespace Core.Enitites
{
    /// <summary>
    /// An entity the child can touch: it follows the finger while dragged and, when released, is
    /// handed to the entity it lands on. MainCollider (layer 8) is its body, TouchCollider (layer
    /// 9, on a child of its own or the body itself) is where it is touched.
    /// </summary>
    public class IObject : IEntity, IComparable
    {
        /// <summary>
        /// Marks that no finger holds the object; IUpdate does no movement while draggingPointerId
        /// has this value.
        /// </summary>
        public const int EMPTY = -999;
        const float TOUCH_MARGIN = 0.01f;

        public bool isStatic;
        public IFilter onReleaseFilter = new IFilter();
        public int draggingPointerId = EMPTY;
        public Vector2 touchPoint, offset, currPos, prevPos, speed;
        public Vector2 speedMultiplier = new Vector2(20, 20);
        public string pickSound;
        public List<IObject> children = new List<IObject>();

        Collider2D touchCollider;

        /// <summary>
        /// The entity this object is attached to: the one on its transform's parent.
        /// </summary>
        protected IEntity ParentEntity
        {
            // Only the immediate transform parent is checked, so an object under a plain child
            // transform of an entity gets null.
            get { return transform.parent ? transform.parent.GetComponent<IEntity>() : null; }
        }

        public Collider2D TouchCollider
        {
            get
            {
                // Searched once and cached: the first layer-9 collider whose nearest IObject is
                // this one, so touch colliders of nested objects are skipped; otherwise
                // MainCollider.
                if (!touchCollider)
                {
                    foreach (var c in GetComponentsInChildren<Collider2D>(true))
                        if (c.gameObject.layer == LayerMask.NameToLayer(Layer.TOUCHABLE_9) && c.GetComponentInParent<IObject>() == this)
                        {
                            touchCollider = c;
                            break;
                        }
                    if (!touchCollider)
                        touchCollider = MainCollider;
                }
                return touchCollider;
            }
        }

        public int GetTouchableInstanceID()
        {
            // Falls back to the object's own instance id when it has no collider at all.
            return TouchCollider ? TouchCollider.GetInstanceID() : GetInstanceID();
        }

        protected override void Register(InteractiveSystem iSystem)
        {
            base.Register(iSystem);
            iSystem.RegisterIObject(this);
            // Mapping the collider lets the input system turn a raycast hit back into this object.
            if (TouchCollider)
                iSystem.RegisterTouchCollider(TouchCollider, this);
        }

        protected override void UnRegister(InteractiveSystem iSystem)
        {
            base.UnRegister(iSystem);
            iSystem.UnRegisterIObject(this);
            if (TouchCollider)
                iSystem.UnRegisterTouchCollider(TouchCollider, this);
        }

        public int CompareTo(object obj)
        {
            // Orders by bottom edge, lower first; obj is cast with as, so a non-IObject gives null
            // here.
            return Bottom.CompareTo((obj as IObject).Bottom);
        }

        public float Width { get { return Right - Left; } }

        public Vector3 PositionAfterSettingLeft(float left) { return Position.SetX(Position.x + left - Left); }
        public Vector3 PositionAfterSettingRight(float right) { return Position.SetX(Position.x + right - Right); }
        public Vector3 PositionAfterSettingTop(float top) { return Position.SetY(Position.y + top - Top); }
        /// <summary>
        /// Shifts y by desired minus current edge: Bottom 1.5 set to 0 moves y by -1.5, leaving x
        /// and z untouched.
        /// </summary>
        public Vector3 PositionAfterSettingBottom(float bottom) { return Position.SetY(Position.y + bottom - Bottom); }

        public void DropTo(float bottom, float z)
        {
            Position = PositionAfterSettingBottom(bottom).SetZ(z);
        }

        /// <summary>
        /// Attaches this object to an entity (null: back to the area itself); the old parent is
        /// told first.
        /// </summary>
        public void SetParent(IEntity parent)
        {
            // The old parent is read before the transform moves, so it is told of the removal
            // while the object still sits under it.
            var old = ParentEntity;
            if (old)
            {
                if (old is IObject)
                    (old as IObject).children.Remove(this);
                old.OnChildRemoved(this);
            }
            // A null parent falls back to the area's transform, or to the scene root when there is
            // no area.
            transform.SetParent(parent ? parent.transform : iSystem ? iSystem.transform : null);
            // Going back to the area itself notifies no entity.
            if (!parent)
                return;
            if (parent is IObject)
                (parent as IObject).children.Add(this);
            parent.OnChildAttached(this);
        }

        /// <summary>
        /// Moves to a position in the parent's space.
        /// </summary>
        public void MoveTo(Vector3 localPosition)
        {
            LocalPosition = localPosition;
        }

        public bool IsOverlapPoint(Vector2 worldPoint)
        {
            return TouchCollider && TouchCollider.OverlapPoint(worldPoint);
        }

        public virtual IObject OnPointerDown(Vector2 worldPoint, int pointerId)
        {
            if (isStatic)
                return null;
            // A static object refuses the press, so the input system offers it to the next
            // listener under the finger.
            draggingPointerId = pointerId;
            touchPoint = worldPoint;
            prevPos = Position;
            // Keeps the grabbed point under the finger: object at (2,1) touched at (2.5,0.5) gives
            // offset (-0.5,0.5).
            offset = prevPos - worldPoint;
            OnSelected();
            return this;
        }

        public virtual IObject OnPointerDrag(Vector2 worldPoint, int pointerId)
        {
            // Moves from any other finger are ignored and reported with null.
            if (draggingPointerId != pointerId)
                return null;
            touchPoint = worldPoint;
            return this;
        }

        public virtual IObject OnPointerUp(Vector2 worldPoint, int pointerId)
        {
            if (draggingPointerId != pointerId)
                return null;
            touchPoint = worldPoint;
            // Cleared before OnReleased, so IUpdate stops following even when the release
            // re-parents the object.
            draggingPointerId = EMPTY;
            OnReleased();
            return this;
        }

        public virtual bool OnTap(Vector2 worldPos, int pointerId)
        {
            return false;
        }

        protected virtual void OnSelected()
        {
            // Detaching first takes the object out of any plate or container, whose OnChildRemoved
            // runs, before the drag z lifts it in front.
            SetParent(null);
            Position = Position.SetZ(InteractiveSystem.DRAG_Z_ORDER);
            PlayPickSound();
        }

        /// <summary>
        /// The entities under this one, front first, may obstruct it; else the first whose id
        /// passes onReleaseFilter takes it; else the main ground. A static object stays put.
        /// </summary>
        public virtual void OnReleased()
        {
            // Without an area there is no entity list or main ground to land on, so the object
            // stays where it was dropped.
            if (isStatic || !iSystem)
                return;
            var under = new List<IEntity>();
            var bounds = MainCollider ? MainCollider.bounds : TouchCollider.bounds;
            // Touching edges count, with a margin for rounding: a thing resting on a table's top
            // edge is still on it.
            bounds.Expand(TOUCH_MARGIN);
            // Keeps active, enabled entities whose collider box overlaps the expanded bounds on
            // both axes; IsOwnPart drops the object itself and anything it carries.
            foreach (var entity in iSystem.iEntities.Values)
            {
                var c = entity.MainCollider;
                if (c && c.enabled && entity.gameObject.activeInHierarchy && !IsOwnPart(entity)
                    && c.bounds.min.x <= bounds.max.x && bounds.min.x <= c.bounds.max.x
                    && c.bounds.min.y <= bounds.max.y && bounds.min.y <= c.bounds.max.y)
                    under.Add(entity);
            }
            // Smallest z first, the same front-first order the input system uses for touches.
            under.Sort((a, b) => a.Position.z.CompareTo(b.Position.z));
            foreach (var entity in under)
                if (entity.OnObstructInteractee(this))
                    return;
            // A refusal, such as a plate already holding food, moves on to the next entity under
            // the object.
            foreach (var entity in under)
                if (onReleaseFilter.IsMatch(entity.id) && OnHandleInteractor(entity))
                    return;
            // The main ground's answer is not checked; IEMainGround takes any object.
            OnHandleInteractor(iSystem.mainGround);
        }

        bool IsOwnPart(IEntity entity)
        {
            // Walks up from the entity, so the object itself and anything below it count as its
            // own parts.
            for (var t = entity.transform; t; t = t.parent)
                if (t == transform)
                    return true;
            return false;
        }

        /// <summary>
        /// Follows the finger while dragged.
        /// </summary>
        public virtual void IUpdate()
        {
            if (isStatic || draggingPointerId == EMPTY)
                return;
            currPos = touchPoint + offset;
            speed = currPos - prevPos;
            prevPos = Position;
            Vector3 pos = Position;
            // The step is the gap from prevPos to the finger target times speedMultiplier and
            // deltaTime: a 3-unit gap at 60 fps with 20 moves 3·20/60 = 1 unit.
            pos.x += speed.x * speedMultiplier.x * Time.deltaTime;
            pos.y += speed.y * speedMultiplier.y * Time.deltaTime;
            Position = pos;
            OnMoved((Vector2)Position - prevPos);
        }

        protected virtual void OnMoved(Vector2 moveVector)
        {
        }

        public virtual void PlayPickSound()
        {
            // Silent when no sound is named, the object has no area, or sound is turned off.
            if (!string.IsNullOrEmpty(pickSound) && iSystem && SceneManager.soundEnabled)
                iSystem.Audio.PlayOneShot(pickSound);
        }

        public virtual bool OnHandleInteractor(IEntity interactor)
        {
            // Lets the target decide; an override can refuse before the target is asked.
            return interactor.OnHandleInteractee(this);
        }

        public virtual bool OnHover(IEntity interactor)
        {
            return false;
        }
    }
}
