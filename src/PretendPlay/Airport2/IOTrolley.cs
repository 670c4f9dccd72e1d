/*
 * A trolley that can be dragged only along x, between two marker transforms, at a fixed depth
 * taken from the ground. Objects dropped onto it are made its children. IUpdate follows the active
 * pointer each frame. It scales the pointer's movement by speedMultiplier and deltaTime, then
 * clamps x to the limits cached in Init.
 */
using Core.Enitites;
using Core.Systems;
using Library.Extensions;
using System;
using UnityEngine;

namespace PretendPlay.Airport2
{
    public class IOTrolley : IOSimple
    {
        public Transform leftLimit, rightLimit;
        public float localBottom=1, localZ=-0.1f;
        private const float MaxLength = 25.53f;
        private float origZ;
        private float leftLimitX;
        private float rightLimitX;
        private AudioClip clip;
        private const float endPoint = 26;
        public override void Init()
        {
            this.id = 3010;
            onReleaseFilter.AddInteractors(new int[] { 4, 100 });
            // Zeroing the y multiplier locks vertical movement in IUpdate.
            speedMultiplier.y = 0;
            // Depth is read from the ground at the trolley's bottom edge once and reused on every
            // move and selection.
            origZ = iSystem.mainGround.GetZOrder(Bottom);
            Position = Position.SetZ(origZ);
            // Limits are cached as world x values, so moving the limit objects after Init has no
            // effect.
            leftLimitX = leftLimit.position.x;
            rightLimitX = rightLimit.position.x;
            clip = Resources.Load<AudioClip>("Audio/trolley");
        }
        
        public override void IUpdate()
        {
            if (draggingPointerId != EMPTY)
            {
                // speed is the gap between the pointer target and the previous frame's position.
                // For example, a target x of 5, a previous x of 3, a multiplier of 10 and a
                // deltaTime of 0.02 give a step of 2 * 10 * 0.02 = 0.4.
                currPos = touchPoint + offset;
                speed = currPos - prevPos;
                prevPos = Position;
                Vector3 pos = Position;
                pos.x += speed.x * speedMultiplier.x * Time.deltaTime;
                pos.y += speed.y * speedMultiplier.y * Time.deltaTime;
                pos.z = origZ;
                // Clamping after the step keeps x inside the limits even when a fast drag would
                // overshoot them.
                pos.x = Mathf.Clamp(pos.x, leftLimitX, rightLimitX);
                Position = pos;
                // prevPos holds the position from before this frame's step, so OnMoved receives
                // this frame's displacement, which is zero once x is pinned at a limit.
                OnMoved((Vector2)transform.position - prevPos);
            }
        }

        protected override void OnSelected()
        {
            base.OnSelected();
            // Re-applies the cached depth so that selection does not leave the trolley at another
            // z.
            Position = Position.SetZ(origZ);
        }

        public override bool OnHandleInteractee(IObject interactee)
        {
            // Seats the object's bottom localBottom above the trolley's bottom. Its z is offset by
            // a random value between localZ - 0.2 and localZ; with localZ at -0.1, that is between
            // -0.3 and -0.1. MoveTo then receives the point in the trolley's local space.
            interactee.SetParent(this);
            Vector3 pos = interactee.PositionAfterSettingBottom(Bottom + localBottom);
            pos.z = Position.z + UnityEngine.Random.Range(localZ - 0.2f, localZ);
            interactee.MoveTo(transform.InverseTransformPoint(pos));
            return true;
        }

        protected override void OnMoved(Vector2 moveVector)
        {
            base.OnMoved(moveVector);
            print(moveVector.x);
        }
    }
}
