/*
 * A draggable towel with open and closed visuals. Switching between them copies that visual's box
 * collider size and offset onto the main and touch colliders, so the hit areas match what is
 * shown. Picking it up opens it. When it is handed to an interactor, id 8 opens it, id 100 refuses
 * it, and any other id closes it before the base handling runs. Init reads the colliders of open
 * and close and starts closed, so both must be assigned before it runs.
 */
using Core.Enitites;
using UnityEngine;

namespace PretendPlay.Airport2
{
    public class IOTowel : IOSimple {

        public GameObject open, close;

        private BoxCollider2D openCol, closeCol;
        private AudioClip towelSwipeClip;
        private float mainColSize;

        public override void Init()
        {
            base.Init();
            this.id = 3003;
            onReleaseFilter.AddInteractors(new int[] { 100, 104, 102 });
            towelSwipeClip = Resources.Load("Audio/towel swipe") as AudioClip;
            openCol = open.GetComponent<BoxCollider2D>();
            closeCol = close.GetComponent<BoxCollider2D>();
            CloseTowel();
        }

        private void OpenTowel()
        {
            open.SetActive(true);
            close.SetActive(false);
            // The open visual's collider serves only as a shape template; its size and offset are
            // copied onto the live colliders.
            MainCollider.size = openCol.size;
            MainCollider.offset = openCol.offset;

            ((BoxCollider2D)TouchCollider).size = openCol.size;
            TouchCollider.offset = openCol.offset;
        }

        private void CloseTowel()
        {
            open.SetActive(false);
            close.SetActive(true);
            MainCollider.size = closeCol.size;
            MainCollider.offset = closeCol.offset;

            ((BoxCollider2D)TouchCollider).size = closeCol.size;
            TouchCollider.offset = closeCol.offset;

        }

        public override bool OnHandleInteractor(IEntity interactor)
        {
            // Id 8 opens the towel. Id 100 returns false without reaching the base handler, so
            // that hand-off is refused. Every other id closes the towel and then defers to the
            // base.
            switch (interactor.id)
            {
                case 8:
                    OpenTowel();
                    break;

                case 100:
                    return false;

                default:
                    CloseTowel();
                    break;
            }

            return base.OnHandleInteractor(interactor);
        }

        public override bool OnHover(IEntity interactor)
        {
            // Every branch ends in returning false, so hovering never reports a match for any
            // interactor.
            switch (interactor.id)
            {
                case 101:
                case 100:
                case 104:

                    return false;

                default:

                    break;
            }

            return false;

        }

        public override IObject OnPointerDown(Vector2 worldPoint, int pointerId)
        {
            // Grabbing the towel opens it, and the towel returns itself as the pointer's target.
            base.OnPointerDown(worldPoint, pointerId);
            OpenTowel();
            return this;

        }
    }
}
