/*
 * A tappable switch that advances its state by one on each tap unless CanTap is false. When it is
 * false, the tap is still consumed but nothing changes.
 */
using Core;
using Core.Enitites;
using UnityEngine;

namespace PretendPlay.Airport2
{
    public class IODayNightSwitch : IOSimpleTap
    {
        [SerializeField]
        private Stars stars;

        private bool _canTap = true;
        public bool CanTap {

            set { _canTap = value; }
            get { return _canTap; }
        }

        public override bool OnTap(Vector2 worldPos, int pointerId)
        {
            // Taps on a child return false so that the child can handle them instead.
            foreach (var item in children)
            {
                if (item.IsOverlapPoint(worldPos))
                    return false;
            }

            // Returning true while locked swallows the tap, so nothing else reacts to it either.
            if (!CanTap)
                return true;

            currentState++;
            UpdateState();

            return true;
        }

        public override void UpdateState()
        {
            base.UpdateState();
        }
    }

}
