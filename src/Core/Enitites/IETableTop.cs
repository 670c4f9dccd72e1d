/*
 * A ground surface that refuses objects with id 9 or 100 and otherwise defers to the ground
 * behaviour.
 */
namespace Core.Enitites
{
    public class IETableTop : IEGround
    {
        public override bool OnHandleInteractee(IObject interactee)
        {
            int id = interactee.id;

            // not accepting rugs on table top
            if (id == 9 || id == 100)
                return false;

            return base.OnHandleInteractee(interactee);
        }
    }
}
