/*
 * A basket that, after the base setup, removes interactor ids 5 and 7 from its release filter.
 */
using UnityEngine;

namespace Core.Enitites
{
    public class IOShelf : IOBasket
    {
        public override void Init()
        {
            base.Init();
            onReleaseFilter.RemoveInteractors(new int[] { 5, 7 });
        }

    }
}
