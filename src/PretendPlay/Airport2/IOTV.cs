/*
 * A tappable object whose init only sets id 3004 and does not call base.Init.
 */
using Core;
using Core.Enitites;
using UnityEngine;

namespace PretendPlay.Airport2
{
    public class IOTV : IOSimpleTap
    {
        public override void Init()
        {
            this.id = 3004;
        }        
    }
}
