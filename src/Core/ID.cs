namespace Core
{
    /// <summary>
    /// Base of the per-game id tables.
    /// </summary>
    public class ID
    {
    }
}
