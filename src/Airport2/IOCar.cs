/*
 * A pointer-dragged vehicle that moves only along x and turns each child wheel collider as if
 * rolling that distance. Init gathers the wheels and loads a fallback move sound from Resources
 * when none is set.
 */
using UnityEngine;
using Core.Enitites;
namespace Airport2
{
    public class IOCar : IOSimple
    {
        public Vector3 baseLine;
        public CircleCollider2D[] wheels;
        public AudioClip moveSound;
        public override void Init()
        {
            onReleaseFilter.AddInteractors(new int[] { 7, 4 });
            wheels = GetComponentsInChildren<CircleCollider2D>();
            if (!moveSound)
                moveSound = Resources.Load<AudioClip>("Audio/tractor loop");
        }
        protected override void OnSelected()
        {
        }
        public override void OnReleased()
        {
            base.OnReleased();
        }
        void SetNewPosition(IObject interactee, Vector3 newPos, float incX = 0)
        {
            interactee.SetParent(this);
            // The position is rebuilt from baseLine shifted by incX, so the value passed as newPos
            // is replaced.
            newPos = baseLine;
            newPos.x = baseLine.x + incX;
            interactee.MoveTo(newPos);
        }
        public override void IUpdate()
        {
            if (!isStatic && draggingPointerId != EMPTY)
            {
                currPos = touchPoint + offset;
                // Speed is the gap between the drag target and the car's position at the start of
                // the last frame; only its x part moves the car.
                speed = currPos - prevPos;
                prevPos = transform.position;
                Vector3 newPos = transform.position;
                newPos.x += speed.x * speedMultiplier.x * Time.deltaTime;
                Position = newPos;
                for (int i = 0; i < wheels.Length; i++)
                {
                    Vector3 newAngle = wheels[i].transform.localEulerAngles;
                    // Rolling without slipping: distance over radius gives radians, converted to
                    // degrees and subtracted, so moving right turns the wheel clockwise; 0.5 units
                    // on a 0.25 radius wheel is 2 rad, about 114.6°.
                    newAngle.z -= speed.x * speedMultiplier.x * Time.deltaTime / wheels[i].radius * Mathf.Rad2Deg;
                    wheels[i].transform.localEulerAngles = newAngle;
                }
            }
        }
    }
}
