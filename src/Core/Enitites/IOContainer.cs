using Library.Extensions;

namespace Core.Enitites
{
    /// <summary>
    /// Holds what is released on it as a child, standing on its bottom edge.
    /// </summary>
    public class IOContainer : IOSimple
    {
        public override void Init()
        {
            base.Init();
            id = 7;
        }

        public override bool OnHandleInteractee(IObject interactee)
        {
            interactee.SetParent(this);
            interactee.Position = interactee.PositionAfterSettingBottom(Bottom).SetZ(Position.z - 0.1f);
            return true;
        }
    }
}
