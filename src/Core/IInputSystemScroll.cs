/*
 * Input variant that sends every pointer query to the interactive system's scrolling object
 * instead of to whatever lies under the pointer.
 */
using System.Collections.Generic;
using Core.Enitites;
using Core.Systems;
using UnityEngine;
namespace Core
{
    public class IInputSystemScroll : IInputSystem
    {
        public IInputSystemScroll(InteractiveSystem iSystem) : base(iSystem)
        {
        }

        protected override IEnumerable<IObject> OverlappingListeners(Vector2 worldPos)
        {
            Physics2D.RaycastNonAlloc(worldPos, zeroVector, raycastHits,
                500f, LayerMask.GetMask(Layer.TOUCHABLE_9));
            
            // Only this one listener is yielded, whatever the pointer position.
            yield return iSystem.ScrollingListner;
        }
    }
}
