/*
 * A washing machine that cycles through its state objects on each tap. When the cycle wraps back
 * to state 0 and a towel is a direct child, it hides the still machine and plays the wash
 * animation. After the clip's length it shows the still machine again and advances the state once
 * more. The touch collider switches between the closed shape captured in Init and the open shape
 * set in the inspector. The machine refuses every interactee handed to it.
 */
using Core.Enitites;
using PretendPlay.Airport2;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PretendPlay.MonsterHouse
{
    public class IOWM : IObject
    {
        public Vector3 holdPoint;
        public GameObject[] states;
        public GameObject animObject;
        public GameObject stillObject;
        private Vector2 closeColliderOffset, closeColliderSize;
        public Vector2 openColliderOffset, openColliderSize;
        public int currentState;
        private IOTowel towel;
        private Animator anim;

        public override void Init()
        {
            this.id = MonsterHouse_ID.WASHING_MACHINE;
            // The main collider starts off, and only SetAllActive(true) at the end of a wash turns
            // it back on.
            MainCollider.enabled = false;
            anim = animObject.GetComponent<Animator>();
            // The touch collider's shape at startup is saved as the closed shape restored at state
            // 0.
            closeColliderOffset = TouchCollider.offset;
            closeColliderSize = (TouchCollider as BoxCollider2D).size;
        }

        public override bool OnTap(Vector2 worldPos, int pointerId)
        {
            TryPlayAnimation();
            return true;
        }

        public override bool OnHandleInteractee(IObject interactee)
        {
            return false;
        }

        private void TryPlayAnimation()
        {
            // The state wraps modulo the number of state objects; with 3 objects, a tap at state 2
            // gives 0. With no state objects the counter is never wrapped.
            currentState++;
            if(states.Length !=0)
            {
                currentState = currentState % states.Length;
                for (int i = 0; i < states.Length; i++)
                {
                    states[i].SetActive(i == currentState);
                }
            }

            // Reaching 0 restores the closed touch shape and disables the main collider; a wash
            // starts only if a towel is present.
            if (currentState == 0)
            {
                SetTouchCollider(closeColliderOffset, closeColliderSize);
                MainCollider.enabled = false;

                if (IsHolder())
                {
                    // Hides the still machine and shows the animated one before playing; this also
                    // switches the touch collider to the open shape.
                    SetAllActive(false);
                    anim.Play("washinMachineAnim");
                    // The length of the clip on layer 0 sets how long the wash lasts before Wait
                    // resumes.
                    var time = anim.GetCurrentAnimatorClipInfo(0)[0].clip.length;
                    StartCoroutine(Wait(time));
                }
            }
        }

        /// <summary>
        /// Shows the still machine again and advances the state once the wash clip has had time to
        /// finish.
        /// </summary>
        private IEnumerator Wait(float sec)
        {
            yield return new WaitForSeconds(sec);
            SetAllActive(true);
            // With more than one state object this moves from 0 to 1, so a finished wash does not
            // restart on its own.
            TryPlayAnimation();
        }

        private void SetAllActive(bool status)
        {
            // Both calls set the open touch shape. Only the main collider and the choice between
            // the still and animated objects follow status.
            SetTouchCollider(openColliderOffset, openColliderSize);
            MainCollider.enabled = status;
            stillObject.SetActive(status);
            animObject.SetActive(!status);
        }

        private void SetTouchCollider(Vector2 offset,Vector2 size)
        {
            TouchCollider.offset = offset;
            (TouchCollider as BoxCollider2D).size = size;
        }

        private bool IsHolder()
        {
            // Only direct children are checked, not deeper descendants.
            foreach (Transform item in transform)
            {
                if (item.GetComponent<IOTowel>())
                    return true;
            }
            return false;
        }

        private void OnDrawGizmosSelected()
        {
            // Draws a red cross at holdPoint relative to the machine, 2 units wide and 1 tall, at
            // 0.1 lower z.
            Gizmos.color = Color.red;
            Vector3 local_left = transform.position + holdPoint;
            Vector3 local_right = local_left;
            local_left.x--;
            local_left.z -= 0.1f;
            local_right.x++;
            local_right.z -= 0.1f;
            Gizmos.DrawLine(local_left, local_right);

            Vector3 up = transform.position + holdPoint;
            Vector3 down = up;
            up.y += 0.5f;
            up.z -= 0.1f;
            down.y -= 0.5f;
            down.z -= 0.1f;
            Gizmos.DrawLine(up, down);
        }
    }
}
