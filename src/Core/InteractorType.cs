namespace Core
{
    /// <summary>
    /// Ids of the tools that interact with objects.
    /// </summary>
    public enum InteractorType
    {
        common,
        water_spatula,
        slotBlue,
        slotBrown,
        pan_spatula,
        bird
    }
}
