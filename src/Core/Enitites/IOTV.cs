/*
 * A tappable TV with id 39 that stops objects whose bottom is at or above its own and drops them
 * to its bottom, with z one less than the TV's.
 */
using UnityEngine;

namespace Core.Enitites
{
    public class IOTV : IOSimpleTap
    {
        public override void Init()
        {
            id = 39;
        }

        public override bool OnObstructInteractee(IObject interactee)
        {
			// if interactee is below the tv, ignore it
			if (interactee.Bottom < Bottom)
				return false;

            interactee.DropTo(Bottom, transform.position.z - 1);
            return true;
        }
    }
}
