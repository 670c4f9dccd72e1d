/*
 * A remote that, on tap, plays its pick sound and moves the linked TV to its next state.
 * PlayPickSound is overridden to do nothing, so the sound comes only from taps.
 */
using UnityEngine;

namespace Core.Enitites
{
	public class IOTVRemote : IOSimple
	{
		[SerializeField]
		IOTV tv;
		
		public override void Init ()
		{
			base.Init ();
			id = 40;
			onReleaseFilter.AddInteractors (new int[] { 101 });
		}

		// handles Tap
		public override bool OnTap (Vector2 worldPos, int pointerId)
		{
			PlaySound ();
            // The tv field must be assigned in the inspector; the index is raised here and applied
            // by UpdateState.
            tv.CurrentState++;
            tv.UpdateState();
			return true;
		}

		// Play sound when a remote is picked
		void PlaySound ()
		{
			if (string.IsNullOrEmpty (pickSound))
				return;
			iSystem.Audio.PlayOneShot (pickSound);
		}
		
		public override void PlayPickSound ()
		{
		}
	}
}
