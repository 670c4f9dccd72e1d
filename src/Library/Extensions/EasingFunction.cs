namespace Library.Extensions
{
    /// <summary>
    /// Easing curves go from start to end as value goes from 0 to 1.
    /// </summary>
    public static class EasingFunction
    {
        public delegate float Function(float start, float end, float value);
    }
}
