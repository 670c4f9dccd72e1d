/*
 * A tap advances currentState and shows only the matching entry of States.
 */
using UnityEngine;

namespace Core.Enitites
{
    /// <summary>
    /// A movable object whose tap steps through its States, showing only the current one.
    /// </summary>
    public class IOSimpleTap : IOSimple
    {
        public GameObject[] States = new GameObject[0];
        public int currentState;
        public int totalStates;
        public Animator animator;
        public bool simulateTapOnStart;

        public int CurrentState
        {
            get { return currentState; }
            set { currentState = value; }
        }

        public override bool OnTap(Vector2 worldPos, int pointerId)
        {
            // Advanced before wrapping: with 3 States, state 2 becomes 3, then 3 % 3 = 0.
            currentState++;
            UpdateState();
            return true;
        }

        public virtual void UpdateState()
        {
            // totalStates counts states only when States is empty; with both zero, currentState is
            // left to grow unwrapped.
            int total = States.Length != 0 ? States.Length : totalStates;
            if (total > 0)
                currentState %= total;
            // With an empty States array nothing is shown or hidden.
            for (int i = 0; i < States.Length; i++)
                States[i].SetActive(i == currentState);
        }
    }
}
