/*
 * A cooker whose taps cycle through the states objects, where state 0 is closed and every other
 * state open. When nothing is inside, an unprepared eatable, bare or on a plate with id 36, is
 * taken in at holdPoint; closing with it inside plays the frying animation, prepares the eatable
 * for the clip's length and opens again by advancing the state when the clip ends. Attaching a
 * prepared eatable or another non-plate child spawns a plate from platePrefab and places the child
 * on it. The created flag and the touch collider's enabled state carry a cooking run across these
 * calls.
 */
using UnityEngine;
using System.Collections;

namespace Core.Enitites
{
    public class IOOven : IObject
    {
        public Vector3 holdPoint;
        public GameObject[] states;
        public GameObject animObject;
        public GameObject stillObject;
        public GameObject platePrefab;
        public int currentState;

        public Vector2 openColliderOffset;
        public Vector2 openColliderSize;
        /// <summary>
        /// Closed collider shape, captured from the touch collider in Init; the touch collider must
        /// be a BoxCollider2D for this and SetTouchCollider.
        /// </summary>
        Vector2 closeColliderOffset;
        Vector2 closeColliderSize;

        IOEatableAdvanced eatable;
        Animator anim;

        bool created;

        public override void Init()
        {
            id = 35;
            // The main collider is on only in the open state, through SetAllActive.
            MainCollider.enabled = false;
            anim = animObject.GetComponent<Animator>();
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
            // The oven holds at most one item: it refuses anything while an eatable or a plate is
            // already a child.
            if (IsEatablePresent() || getPlate())            
                return false;            

            if (!IsEatablePresent ())
            {
                // The field is assigned before the check, and the cooking step in TryPlayAnimation
                // prepares whatever it holds.
                eatable = interactee as IOEatableAdvanced;
                if (eatable && !eatable.Prepared)
                {
                    interactee.SetParent(this);
                    interactee.MoveTo(holdPoint);
                    TryPlayAnimation();
                    return true;
                }
            }

            // An object with id 36 is treated as a plate: its unprepared eatable moves into the
            // oven and the plate object is destroyed.
            if (!IsEatablePresent() && interactee.id == 36)
            {
                eatable = (interactee as IOPlateSimple).Child;
                if (eatable && !eatable.Prepared)
                {
                    eatable.SetParent(this);
                    Destroy(interactee.gameObject);
                    eatable.MoveTo(holdPoint);
                    TryPlayAnimation();
                    return true;
                }
            }
            return false;
        }

        bool IsEatablePresent()
        {
            foreach (Transform child in transform)
            {
                if (child.GetComponent<IOEatableAdvanced>())
                {
                    return true;
                }
            }
            return false;
        }

        IOPlateSimple getPlate()
        {
            foreach (Transform child in transform)
            {
                if (child.GetComponent<IOPlateSimple>())
                {
                    return child.GetComponent<IOPlateSimple>();
                }
            }
            return null;
        }

        void TryPlayAnimation()
        {
            IOPlateSimple pls = getPlate();
            // With a plate holding prepared food and no cooking run flagged, the call returns
            // before changing state, so taps leave the oven as it is.
            if (pls && pls.Child && pls.Child.Prepared && !created)
            {
                created = false;
                return;
            }

            if (pls && pls.Child && pls.Child.Prepared)            
                created = false;
            

            // With three states the index goes 0, 1, 2, 0. With an empty array it is never
            // wrapped, so once it is above zero the closed branch is not reached again.
            currentState++;
            if (states.Length != 0)
            {
                currentState %= states.Length;

                for (int i = 0; i < states.Length; i++)
                {
                    states[i].SetActive(i == currentState);
                }
            }

            if (currentState == 0)
            {
                SetTouchCollider(closeColliderOffset, closeColliderSize);

                MainCollider.enabled = false;

                if (IsEatablePresent())
                {
                    created = true;
                    EnableTouchCollider(false);
                    SetAllActive(false);
                    anim.Play("Fryingmachine");
                    // The current clip's length on layer 0 serves as both the cooking time and the
                    // delay before the oven opens again.
                    float clipLenght = anim.GetCurrentAnimatorClipInfo(0)[0].clip.length;
                    eatable.PrepareEatable(clipLenght);
                    // Wait calls TryPlayAnimation again, which advances the state and so opens the
                    // oven.
                    StartCoroutine(Wait(clipLenght));
                }
            }
            else
            {
                SetAllActive(true);
            }
        }

        IEnumerator Wait(float sec)
        {
            yield return new WaitForSeconds(sec);
            TryPlayAnimation();
        }

        void SetAllActive(bool status)
        {
            // The open shape is applied even when status is false, so during cooking the collider
            // has the open shape while the touch collider is disabled.
            SetTouchCollider(openColliderOffset, openColliderSize);
            MainCollider.enabled = status;
            stillObject.SetActive(status);
            animObject.SetActive(!status);
        }

        public void EnableTouchCollider(bool status)
        {
            TouchCollider.enabled = status;
        }

        void SetTouchCollider(Vector2 offset, Vector2 size)
        {
            TouchCollider.offset = offset;
            (TouchCollider as BoxCollider2D).size = size;
        }

        public override void OnChildRemoved(IEntity child)
        {
            // The touch collider was disabled for cooking; taking the eatable out turns it back
            // on.
            if ((child as IOEatableAdvanced) != null)
                EnableTouchCollider(true);
            if ((child as IOPlateSimple) != null)            
                created = false;

        }


        public override void OnChildAttached(IEntity child)
        {
            if (!platePrefab || child is IOPlateSimple)
                return;

            // An unprepared eatable stays bare in the oven; any other non-plate child gets a fresh
            // plate at holdPoint.
            if (child is IOEatableAdvanced)
                if (!(child as IOEatableAdvanced).Prepared)
                {
                    return;
                }

            GameObject go = Instantiate(platePrefab);
            IOPlateSimple p = go.GetComponent<IOPlateSimple>();
            p.isSpawned = true;
            p.SetParent(this);
            p.LocalPosition = holdPoint;
            // The runtime-created plate is handed this oven's interactive system before the child
            // is placed on it.
            p.SetISystem(iSystem);
            p.PlaceEatable(child as IObject);
        }
    }
}
