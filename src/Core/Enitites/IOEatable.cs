namespace Core.Enitites
{
    /// <summary>
    /// Food: besides the defaults it goes to the mouth (104), the oven (35) and plates (36).
    /// </summary>
    public class IOEatable : IOSimple
    {
        public override void Init()
        {
            base.Init();
            onReleaseFilter.AddInteractors(104, 35, 36);
        }
    }
}
