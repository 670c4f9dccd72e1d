/*
 * Turns one area's pointer events into IObject calls. Each pointer id gets a Press record on down;
 * the first listener under the point, front first, that returns an object becomes press.taken and
 * alone receives that pointer's drags and up. On up, a press that stayed within TAP_DISTANCE and
 * TAP_TIME is offered as a tap to the listeners under the release point before the taken object
 * gets its up. The area's scrolling listener always comes last, so a press on empty space scrolls
 * the camera.
 */
using System.Collections.Generic;
using Core.Enitites;
using Core.Systems;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Core
{
    /// <summary>
    /// Turns an area's pointer events into object events: a press goes to the objects under it,
    /// front first, until one takes the pointer; drags follow that object; a short press that
    /// did not move is a tap, offered to the objects under it until one handles it.
    /// </summary>
    public class IInputSystem
    {
        /// <summary>
        /// TAP_TIME is in seconds; TAP_DISTANCE is in screen pixels, the units of
        /// PointerEventData.position.
        /// </summary>
        const float TAP_TIME = 0.5f, TAP_DISTANCE = 20f;

        protected InteractiveSystem iSystem;
        protected Vector2 zeroVector = Vector2.zero;
        /// <summary>
        /// RaycastNonAlloc fills at most these 32 hits per query; further hits are dropped.
        /// </summary>
        protected RaycastHit2D[] raycastHits = new RaycastHit2D[32];

        class Press
        {
            public IObject taken;
            public Vector2 screenPos;
            public float time;
            public bool moved;
        }
        Dictionary<int, Press> presses = new Dictionary<int, Press>();

        public IInputSystem(InteractiveSystem iSystem)
        {
            this.iSystem = iSystem;
        }

        Vector2 ToWorld(PointerEventData eventData)
        {
            return iSystem.Camera.ScreenToWorldPoint(eventData.position);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            var press = new Press { screenPos = eventData.position, time = Time.time };
            // A new down on the same pointer id replaces that pointer's earlier record.
            presses[eventData.pointerId] = press;
            var worldPos = ToWorld(eventData);
            foreach (var listener in OverlappingListeners(worldPos))
            {
                // A listener returns null to pass the press on, as a static object does.
                press.taken = listener.OnPointerDown(worldPos, eventData.pointerId);
                if (press.taken)
                    break;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            Press press;
            if (!presses.TryGetValue(eventData.pointerId, out press))
                return;
            // Latches: a press dragged 25 pixels away and back is no longer a tap.
            if ((eventData.position - press.screenPos).magnitude > TAP_DISTANCE)
                press.moved = true;
            if (press.taken)
                press.taken.OnPointerDrag(ToWorld(eventData), eventData.pointerId);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Press press;
            if (!presses.TryGetValue(eventData.pointerId, out press))
                return;
            presses.Remove(eventData.pointerId);
            var worldPos = ToWorld(eventData);
            // The tap runs before the taken object's up, so a tapped object changes state before
            // OnReleased places it.
            if (!press.moved && Time.time - press.time <= TAP_TIME)
                foreach (var listener in OverlappingListeners(worldPos))
                    if (listener.OnTap(worldPos, eventData.pointerId))
                        break;
            if (press.taken)
                press.taken.OnPointerUp(worldPos, eventData.pointerId);
        }

        /// <summary>
        /// Lets go of every dragged object, as if each finger was lifted where it was.
        /// </summary>
        public void OnApplicationPause()
        {
            // The keys are copied because the dictionary is changed while they are walked.
            foreach (var pointer in new List<int>(presses.Keys))
            {
                var taken = presses[pointer].taken;
                presses.Remove(pointer);
                if (taken)
                    taken.OnPointerUp(taken.touchPoint, pointer);
            }
        }

        protected virtual IEnumerable<IObject> OverlappingListeners(Vector2 worldPos)
        {
            // A zero direction makes this a point query: every layer-9 collider containing
            // worldPos is hit.
            int count = Physics2D.RaycastNonAlloc(worldPos, zeroVector, raycastHits, 500f, LayerMask.GetMask(Layer.TOUCHABLE_9));
            var hits = new List<RaycastHit2D>();
            for (int i = 0; i < count; i++)
                hits.Add(raycastHits[i]);
            // Smallest z first, so the frontmost object is offered the press first.
            hits.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
            var listeners = new List<IObject>();
            foreach (var hit in hits)
            {
                IObject listener;
                // Colliders not in the area's touch map are skipped, and an object hit through
                // several colliders is listed once.
                if (iSystem.touchColliders.TryGetValue(hit.collider.GetInstanceID(), out listener) && !listeners.Contains(listener))
                    listeners.Add(listener);
            }
            // Added after every hit, so the scroller is offered each press last.
            listeners.Add(iSystem.ScrollingListner);
            return listeners;
        }
    }
}
