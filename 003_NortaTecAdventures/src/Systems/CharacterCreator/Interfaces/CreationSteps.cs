namespace NortaTec.Adventures.Systems.CharacterCreator.Interfaces
{
    /// <summary>
    /// The stages of character creation, in order.
    /// </summary>
    public enum CreationSteps
    {
        RollForPrimeAttributes,
        AssignPrimeAttributes,
        ChooseRace,
        CalculateAdds,
        ChooseType,
        Confirmation
    }
}
