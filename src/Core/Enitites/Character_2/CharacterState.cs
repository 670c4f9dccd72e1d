/*
 * A named character state that keeps its own collider shape. Outside play mode the shape is
 * created from the character's main collider, loaded onto it on entry and saved back on exit; in
 * play mode entering copies the shape onto the touch collider instead. Entering also fires the
 * animator trigger matching the state's name.
 */
using UnityEngine;
using Core.StateManagement;
using Library.Extensions;

namespace Core.Enitites.Character_2
{
	public class CharacterState : IState 
	{
		[SerializeField]
		protected CharacterBehaviour character;
		[SerializeField]
		protected Collider2D touchCollider;
		
		public const string STAND = "Stand";
		public const string SIT = "Sit";
		public const string SLEEP = "Sleep";
		public const string TRAMPOLINE = "Trampoline";
		
		public override void OnInit (IObject parent, bool isPlaying)
		{
			character = parent as CharacterBehaviour;
			// add collider
			if (!isPlaying && !touchCollider) {
				touchCollider = gameObject.AddComponent <BoxCollider2D>();
				touchCollider.CopyFrom (character.MainCollider);
			}
		}
		
		public override void OnEnter (IState prevState, bool isPlaying)
		{
			if(isPlaying)
				character.TouchCollider.CopyFrom (touchCollider);
			else
				character.MainCollider.CopyFrom (touchCollider);
			
			// SLEEP has no case, so a state named Sleep, or any other unlisted name, fires no
			// trigger.
			switch (name) {
			case STAND:
				character.animator.SetTrigger ("idle");
				break;
			case SIT:
				character.animator.SetTrigger ("sit");
				break;
			case TRAMPOLINE:
				character.animator.SetTrigger ("trampoline");
				break;
			}
		}
		
		public override void OnExit (IState nextState, bool isPlaying)
		{
				// Pairs with OnEnter: edits made to the main collider while this state was active
				// are stored back into the state's own collider.
				if (!isPlaying)
					touchCollider.CopyFrom (character.MainCollider);
		}
	}
}
