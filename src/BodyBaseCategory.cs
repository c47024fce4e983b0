namespace ELLEDEX.CharacterCreation
{
    /// <summary>
    /// LastEntryMarker matches no category; the UI uses it for "no category shown yet".
    /// </summary>
    public enum BodyBaseCategory
    {
        BodyArchetype,
        IdlePose,
        SkinColor,
        BodyShape,
        HeadShape,
        LastEntryMarker
    }
}
