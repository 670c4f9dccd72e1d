/*
 * A two-state door that responds to taps. Init fills the release filter with interactor ids chosen
 * by isStatic, takes States[0] as the closed state and States[1] as the open state, and records
 * the touch collider's current box as the closed shape. A tap that reaches the door advances
 * currentState and calls UpdateState. It then swaps the BoxCollider2D offset and size between the
 * recorded closed values and the inspector-set open values.
 */
using Core.Enitites;
using UnityEngine;

namespace Core {
    public class IODoor : IOSimpleTap {
        [HideInInspector]
        public GameObject Open;
        [HideInInspector]
        public GameObject Close;

        public Vector2 OpenColliderOffset;
        public Vector2 openSize;
        [HideInInspector]
        public Vector2 CloseColliderOffset;
        [HideInInspector]
        public Vector2 closeSize;

        private GameObject temp;

        [SerializeField]
        private AudioClip openClip, closeClip;
        
        public override void Init() {
            if(isStatic) {
                onReleaseFilter.AddInteractors(new int[] { (int)InteractorType.common });
            } else {
                onReleaseFilter.AddInteractors(new int[] { (int)InteractorType.water_spatula,(int)InteractorType.slotBlue,(int)InteractorType.slotBrown,(int)InteractorType.pan_spatula,(int)InteractorType.bird });
            }
            animator = GetComponent<Animator>();

            // Any length other than two logs an error and leaves Open and Close unassigned.
            if(States.Length != 0)
                totalStates = States.Length;
            if(States.Length == 2) {
                Close = States[0];
                Open = States[1];
            } else
                Debug.LogError("Incorrect States");

            if(simulateTapOnStart)
                UpdateState();
            // These are read at the end of Init, after the optional simulated tap, so the closed
            // shape is whatever the collider holds at that moment.
            CloseColliderOffset = TouchCollider.GetComponent<BoxCollider2D>().offset;
            closeSize = TouchCollider.GetComponent<BoxCollider2D>().size;
        }

        public override bool OnTap(Vector2 worldPos, int pointerId) {
            // A tap over any child is left to that child: returning false before currentState
            // changes keeps the door from toggling.
            foreach(IObject io in children) {
                if(io.IsOverlapPoint(worldPos))
                    return false;
            }

            currentState++;
            UpdateState();

            // A currentState other than 0 or 1 after UpdateState leaves the collider shape
            // untouched.
            if(currentState == 0) {
                TouchCollider.offset =  CloseColliderOffset;
                TouchCollider.GetComponent<BoxCollider2D>().size = closeSize;
            } else if(currentState == 1) {
                TouchCollider.offset =  OpenColliderOffset;
                TouchCollider.GetComponent<BoxCollider2D>().size = openSize;
            }
            return true;

        }

    }
}
