namespace ELLEDEX.CharacterCreation
{
    /// <summary>
    /// Indexes the per-body-type icons of an item.
    /// </summary>
    public enum BodyType
    {
        TypeA,
        TypeB
    }
}
