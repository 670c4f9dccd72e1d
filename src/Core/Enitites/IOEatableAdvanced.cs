using System.Collections;
using UnityEngine;

namespace Core.Enitites
{
    /// <summary>
    /// Food that is cooked: raw until PrepareEatable's time has passed, then the cooked look
    /// shows and its holder is told again, as for a cooked item put in.
    /// </summary>
    public class IOEatableAdvanced : IOEatable
    {
        public bool Prepared;
        public GameObject raw, cooked;

        public void PrepareEatable(float seconds)
        {
            StartCoroutine(Prepare(seconds));
        }

        IEnumerator Prepare(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Prepared = true;
            if (raw)
                raw.SetActive(false);
            if (cooked)
                cooked.SetActive(true);
            var holder = ParentEntity;
            if (holder)
                SetParent(holder);
        }
    }
}
