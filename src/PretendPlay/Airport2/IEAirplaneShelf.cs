/*
 * A container that marks itself static and takes id 3002, the id the Airport2 bag and simple
 * objects filter for.
 */
using Core.Enitites;
using UnityEngine;

namespace PretendPlay.Airport2
{
    /// <summary>
    /// Airplane shelf
    /// </summary>
    public class IEAirplaneShelf : IOContainer
    {
        public override void Init()
        {
            this.id = 3002;
            this.isStatic = true;
        }


    }

}
