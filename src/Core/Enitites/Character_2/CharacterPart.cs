namespace Core.Enitites.Character_2
{
    /// <summary>
    /// A part of a character that is touched and released on, but never moved by itself.
    /// </summary>
    public class CharacterPart : IObject
    {
        public override void Init()
        {
            isStatic = true;
        }
    }
}
