using Core.Systems;
using Library.Extensions;
using UnityEngine;

namespace Core.Enitites
{
    /// <summary>
    /// The floor of an area: it takes whatever nothing else took, keeping its bottom edge inside
    /// the floor band, and orders depth by height on screen.
    /// </summary>
    public class IEMainGround : IEGround
    {
        const float BACK_Z = 90;

        public override bool OnHandleInteractee(IObject interactee)
        {
            interactee.SetParent(this);
            float bottom = Mathf.Clamp(interactee.Bottom, Bottom, Top);
            interactee.Position = interactee.PositionAfterSettingBottom(bottom).SetZ(GetZOrder(bottom));
            return true;
        }

        /// <summary>
        /// Lower on screen is nearer the camera: the band's bottom edge gets 0, its top edge
        /// BACK_Z, kept between the drag z and the scroller.
        /// </summary>
        public float GetZOrder(float y)
        {
            float t = Top > Bottom ? (y - Bottom) / (Top - Bottom) : 0;
            return Mathf.Clamp(t * BACK_Z, InteractiveSystem.DRAG_Z_ORDER + 1, BACK_Z);
        }
    }
}
