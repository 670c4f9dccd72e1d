namespace Core.Enitites
{
    /// <summary>
    /// A movable object: by default it lands on grounds (4), containers (7) and boundaries (26).
    /// </summary>
    public class IOSimple : IObject
    {
        public override void Init()
        {
            onReleaseFilter.AddInteractors(4, 7, 26);
        }
    }
}
