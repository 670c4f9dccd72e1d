/*
 * A simple object whose only addition is registering id 3002, the airplane shelf, with its release
 * filter.
 */
using Core;
using Core.Enitites;
using UnityEngine;

namespace PretendPlay.Airport2
{
    public class AP2_IOSimple : IOSimple
    {
        public override void Init()
        {
            base.Init();
            onReleaseFilter.AddInteractors(new int[] { 3002 });
        }

       
    }
}
