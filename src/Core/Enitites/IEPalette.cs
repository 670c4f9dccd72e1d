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

        public void SwitchISystem(InteractiveSystem iSystem)
        {
            iSystem.SetPalette(this);
            SetISystem(iSystem);
        }
    }
}
