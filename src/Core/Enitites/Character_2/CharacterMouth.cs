/*
 * A character part that takes in eatable objects: it plays an eating clip, shows the eating
 * animation object for one second and dumps the object into the trash system. Init fetches a clip
 * named "eating" when none is assigned and hides the animation object.
 */
using UnityEngine;
using System.Collections;

namespace Core.Enitites.Character_2
{
	public class CharacterMouth : CharacterPart 
	{
		[SerializeField]
		AudioClip eatingClip;

        [SerializeField]
        GameObject eatingAnimation;

        public override void Init ()
		{
			base.Init ();
            id = 104;
            if (eatingClip == null)
                eatingClip = iSystem.Audio.GetAudioClip ("eating");

            if (eatingAnimation)
                eatingAnimation.SetActive(false);
        }

        public override bool OnHandleInteractee(IObject interactee)
		{
            // Any object that is not eatable is refused with false.
            if (interactee is IOEatable)
            {
                StartCoroutine(EatAnimation());

                iSystem.Audio.PlayOneShot (eatingClip);
                iSystem.Trash.Dump (interactee);
                return true;
            }
            return false;
		}

        IEnumerator EatAnimation()
        {            
            // Without an animation object the coroutine ends at once; the sound and disposal still
            // happen.
            if (!eatingAnimation)
                yield break;

            eatingAnimation.SetActive(true);

            yield return new WaitForSeconds(1);

            eatingAnimation.SetActive(false);

        }

		public void OpenMouth (IObject obj)
		{
		}
	}
}
