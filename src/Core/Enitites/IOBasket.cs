namespace Core.Enitites
{
    /// <summary>
    /// A container that can itself be put in another container (7) or on 5.
    /// </summary>
    public class IOBasket : IOContainer
    {
        public override void Init()
        {
            base.Init();
            onReleaseFilter.AddInteractors(5, 7);
        }
    }
}
