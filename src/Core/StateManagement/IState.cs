using Core.Enitites;
using UnityEngine;

namespace Core.StateManagement
{
    /// <summary>
    /// One state of an object: initialised once by its owner, then entered and left as the owner
    /// switches with Switch.
    /// </summary>
    public abstract class IState : MonoBehaviour
    {
        public abstract void OnInit(IObject parent, bool isPlaying);

        public abstract void OnEnter(IState prevState, bool isPlaying);

        public abstract void OnExit(IState nextState, bool isPlaying);

        /// <summary>
        /// Leaves current for next and returns next.
        /// </summary>
        public static IState Switch(IState current, IState next, bool isPlaying = true)
        {
            if (current == next)
                return current;
            if (current)
                current.OnExit(next, isPlaying);
            next.OnEnter(current, isPlaying);
            return next;
        }
    }
}
