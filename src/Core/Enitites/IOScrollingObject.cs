using Core.Systems;
using UnityEngine;

namespace Core.Enitites
{
    /// <summary>
    /// The area's background listener: a drag on it scrolls the camera, x within the area's
    /// BoxCollider2D less half the view and y on the nearest camera track.
    /// </summary>
    public class IOScrollingObject : IObject
    {
        public Vector2 camPosition;
        public float panSpeed = 8;

        Vector2 startCam, startTouch;
        float[] panTargets = new float[0];
        int panIndex;

        /// <summary>
        /// Keeps its area without joining the touch registries: the input system offers it every
        /// touch last.
        /// </summary>
        public override void SetISystem(InteractiveSystem iSystem)
        {
            this.iSystem = iSystem;
        }

        public override void Init()
        {
            camPosition = iSystem.CameraPosition;
        }

        public override IObject OnPointerDown(Vector2 worldPoint, int pointerId)
        {
            draggingPointerId = pointerId;
            panTargets = new float[0];
            startCam = camPosition;
            startTouch = worldPoint - (Vector2)iSystem.Camera.transform.position;
            return this;
        }

        public override IObject OnPointerDrag(Vector2 worldPoint, int pointerId)
        {
            if (draggingPointerId != pointerId)
                return null;
            var move = worldPoint - (Vector2)iSystem.Camera.transform.position - startTouch;
            camPosition.x = ClampX(startCam.x - move.x);
            camPosition.y = NearestTrack(startCam.y - move.y);
            return this;
        }

        public override IObject OnPointerUp(Vector2 worldPoint, int pointerId)
        {
            draggingPointerId = EMPTY;
            return this;
        }

        public override void OnReleased()
        {
        }

        /// <summary>
        /// Glides the view to max, then back to min.
        /// </summary>
        public void StartPanning(float max, float min)
        {
            panTargets = new float[] { ClampX(max), ClampX(min) };
            panIndex = 0;
        }

        public override void IUpdate()
        {
            if (panIndex >= panTargets.Length)
                return;
            camPosition.x = Mathf.MoveTowards(camPosition.x, panTargets[panIndex], panSpeed * Time.deltaTime);
            if (camPosition.x == panTargets[panIndex])
                panIndex++;
        }

        float ClampX(float x)
        {
            var bounds = iSystem.GetComponent<BoxCollider2D>().bounds;
            float half = iSystem.cameraSize.x * .5f, origin = iSystem.transform.position.x;
            float min = bounds.min.x - origin + half, max = bounds.max.x - origin - half;
            return max < min ? (min + max) * .5f : Mathf.Clamp(x, min, max);
        }

        float NearestTrack(float y)
        {
            float best = iSystem.multilevelCameraTracks[0];
            foreach (var track in iSystem.multilevelCameraTracks)
                if (Mathf.Abs(track - y) < Mathf.Abs(best - y))
                    best = track;
            return best;
        }
    }
}
