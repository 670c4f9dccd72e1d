using Library.Extensions;

namespace Core.Enitites
{
    /// <summary>
    /// A surface: what it takes stands on its top edge, just in front of it.
    /// </summary>
    public class IEGround : IEntity
    {
        public override void Init()
        {
            id = 4;
        }

        public override bool OnHandleInteractee(IObject interactee)
        {
            interactee.SetParent(this);
            interactee.Position = interactee.PositionAfterSettingBottom(Top).SetZ(Position.z - 1);
            return true;
        }
    }
}
