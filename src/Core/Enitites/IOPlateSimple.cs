/*
 * A plate that holds at most one piece of food, centring it horizontally on itself and standing it
 * just above its bottom edge.
 */
using Library.Extensions;

namespace Core.Enitites
{
    /// <summary>
    /// A plate (36) holding one piece of food; it can go in the oven (35).
    /// </summary>
    public class IOPlateSimple : IOSimple
    {
        public bool isSpawned;

        public IOEatableAdvanced Child
        {
            get { return GetComponentInChildren<IOEatableAdvanced>(true); }
        }

        public override void Init()
        {
            base.Init();
            id = 36;
            onReleaseFilter.AddInteractors(35);
        }

        public override bool OnHandleInteractee(IObject interactee)
        {
            var child = Child;
            // Refuses anything that is not food and, while a piece is held, any other piece; the
            // held piece itself passes, so re-parenting it places it again.
            if (!(interactee is IOEatable) || child && child != interactee)
                return false;
            PlaceEatable(interactee);
            return true;
        }

        public void PlaceEatable(IObject eatable)
        {
            eatable.SetParent(this);
            var pos = eatable.PositionAfterSettingBottom(Bottom + 0.1f);
            // Shifts x by the plate's centre minus the food's centre: plate 0..4 and food 3..5
            // give (0+4-3-5)*.5 = -2.
            eatable.Position = pos.SetX(pos.x + (Left + Right - eatable.Left - eatable.Right) * .5f).SetZ(Position.z - 0.1f);
        }
    }
}
