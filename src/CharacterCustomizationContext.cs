namespace ELLEDEX.CharacterCreation
{
    /// <summary>
    /// Locked_Editing edits a finished character: the name can no longer be changed.
    /// </summary>
    public enum CharacterCustomizationContext
    {
        Player,
        Locked_Editing
    }
}
