/*
 * Drives a character's poses. Init collects every CharacterState child by name, inactive ones
 * included, initialises each and switches to the stand pose; later switches go through SetState,
 * which passes the current and next state to IState.Switch and keeps what it returns. Selection
 * resets rotation and stands the character; an interactor carrying a SleepPoint or RestPoint takes
 * it as a child, lays or sits it there, and any other interactor goes to the base handling.
 */
using System.Collections.Generic;
using Core.StateManagement;
using UnityEngine;

namespace Core.Enitites.Character_2
{
    /// <summary>
    /// A character with its poses as CharacterState children (Stand, Sit, Sleep, Trampoline):
    /// it stands when picked up, lies at a SleepPoint and sits at a RestPoint.
    /// </summary>
    public class CharacterBehaviour : IObject
    {
        public Animator animator;

        Dictionary<string, CharacterState> states = new Dictionary<string, CharacterState>();
        IState current;

        public override void Init()
        {
            onReleaseFilter.AddInteractors(4, 7, 26);
            if (!animator)
                animator = GetComponentInChildren<Animator>(true);
            foreach (var state in GetComponentsInChildren<CharacterState>(true))
            {
                // Keyed by GameObject name; two children with the same name keep only the later
                // one.
                states[state.name] = state;
                state.OnInit(this, true);
            }
            SetState(CharacterState.STAND);
        }

        void SetState(string name)
        {
            CharacterState next;
            // A name with no matching child leaves the current state unchanged.
            if (states.TryGetValue(name, out next))
                current = IState.Switch(current, next);
        }

        protected override void OnSelected()
        {
            base.OnSelected();
            transform.localEulerAngles = Vector3.zero;
            SetState(CharacterState.STAND);
        }

        public override bool OnHandleInteractor(IEntity interactor)
        {
            var sleepPoint = interactor.GetComponent<SleepPoint>();
            var restPoint = interactor.GetComponent<RestPoint>();
            // Neither component is present, so the base class decides.
            if (!sleepPoint && !restPoint)
                return base.OnHandleInteractor(interactor);
            SetParent(interactor);
            // A SleepPoint wins when both are present. For the kitchen chair at (12, -3) with
            // restPoint (0, 1.2), the point is (12, -1.8); the offset is added in world units,
            // unrotated.
            Vector3 point = sleepPoint ? sleepPoint.transform.position + (Vector3)sleepPoint.sleepPoint
                : restPoint.transform.position + (Vector3)restPoint.restPoint;
            // z is always one less than the interactor's, whatever z the point has.
            Position = new Vector3(point.x, point.y, interactor.Position.z - 1);
            if (sleepPoint)
                SetState(CharacterState.SLEEP);
            else
            {
                transform.localEulerAngles = new Vector3(0, 0, restPoint.rotationInDegrees);
                SetState(CharacterState.SIT);
            }
            return true;
        }
    }
}
