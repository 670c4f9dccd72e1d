/*
 * A tappable bag that advances its state on each tap and jumps to state 1 when handed to id 3002,
 * which IEAirplaneShelf gives itself. It remembers the last entity that handled it, so once the
 * shelf has held it, taps no longer change it.
 */
using Core;
using Core.Enitites;
using UnityEngine;

namespace PretendPlay.Airport2
{
    public class AP2_IOBag : IOSimpleTap
    {
        private IEntity lastHandledBy;


        public override void Init()
        {
            base.Init();
            this.id = 3001;
            // Registers ids 9, 3002 and 3006 with the release filter on top of whatever base.Init
            // set up.
            onReleaseFilter.AddInteractors(new int[] { 9, 3002, 3006 });
        }

        public override bool OnTap(Vector2 worldPos, int pointerId)
        {
            // After the shelf has handled the bag, the tap is left unconsumed and the state stays
            // at 1.
            if (lastHandledBy && lastHandledBy.id == 3002)
                return false;

            // A tap that lands on a child object is left for that child and does not change the
            // bag's state.
            foreach (var item in children)
            {
                if (item.IsOverlapPoint(worldPos))
                    return false;
            }
            currentState++;
            UpdateState();
            return true;
        }

        public override bool OnHandleInteractor(IEntity interactor)
        {
            // Recorded before the id check so OnTap sees every handler, not only the shelf.
            lastHandledBy = interactor;

            if(interactor.id == 3002)
            {
                currentState = 1;
                UpdateState();
            }
                // Whether the hand-off succeeds is decided by the interactor, not the bag.
                return interactor.OnHandleInteractee(this);
        }

    }
}
