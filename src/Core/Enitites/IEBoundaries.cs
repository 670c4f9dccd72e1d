/*
 * A boundary that pushes any object handed to it out past the nearer edge by a small gap, then
 * re-runs the object's release handling. Horizontal boundaries choose left or right by the
 * object's x against the centre; vertical ones choose below or above by y.
 */
using UnityEngine;

namespace Core.Enitites 
{
	public class IEBoundaries : IEntity 
	{
        [SerializeField]
        Direction direction;

        float gap = 0.1f;

		public override void Init ()
		{
			id = 26;
		}

		public override bool OnHandleInteractee(IObject interactee)
		{
			if (direction.Equals (Direction.HORIZONTAL)) {
				float centerX = (Left + Right) / 2;
				// Example: Left 0, Right 4, centre 2; an object of width 1 at x 1 gets its left
				// edge at -1.1, so its right edge sits 0.1 left of the boundary.
				float dist = interactee.Width + gap;
				if (centerX > interactee.Position.x)
					interactee.Position = interactee.PositionAfterSettingLeft (Left - dist);
				else
					interactee.Position = interactee.PositionAfterSettingRight (Right + dist);
			} else if (direction.Equals (Direction.VERTICAL)) {
				float centerY = (Top + Bottom) / 2;
				// Only the gap is used here, because the object's top, not its bottom, is set when
				// pushing below.
				float dist = gap;
                if (centerY > interactee.Position.y)
                    interactee.Position = interactee.PositionAfterSettingTop(Bottom - dist);
                else
                    interactee.Position = interactee.PositionAfterSettingBottom(Top + dist);
            }

            interactee.OnReleased();
			return true;
		}

        enum Direction
        {
            HORIZONTAL,
            VERTICAL
        }
    }
}
