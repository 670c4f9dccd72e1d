using System;
using UnityEngine;

namespace BrivaRex.UI
{
    /// <summary>
    /// A message dialog: a press reports the button's index once and closes it.
    /// </summary>
    public class Dialog : MonoBehaviour
    {
        internal Action<int> callback;

        public void Press(int index)
        {
            var handler = callback;
            callback = null;
            Destroy(gameObject);
            handler?.Invoke(index);
        }
    }
}
