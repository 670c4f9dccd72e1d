using Core.Systems;
using UnityEngine;

namespace Core.Enitites
{
    /// <summary>
    /// The drawer of extra objects. It belongs to the current area; while it shows, the camera is
    /// shifted by camOffset.
    /// </summary>
    public class IEPalette : IEntity
    {
        public bool isShowing;
        public Vector2 camOffset;
        [SerializeField]
        Vector2 showingOffset = new Vector2(0, -2);

        public override void Init()
        {
            TogglePalette(isShowing);
        }

        public void TogglePalette(bool show)
        {
            isShowing = show;
            camOffset = show ? showingOffset : Vector2.zero;
            foreach (Transform child in transform)
                child.gameObject.SetActive(show);
        }

        /// <summary>
        /// Moves to that area's camera, keeping its place in the view.
        /// </summary>
        public void SwitchISystem(InteractiveSystem iSystem)
        {
            var place = transform.localPosition;
            iSystem.SetPalette(this);
            transform.localPosition = place;
            SetISystem(iSystem);
        }
    }
}
