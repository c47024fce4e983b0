namespace ELLEDEX.CharacterCreation.Items
{
    /// <summary>
    /// A texture layer of the face: face details, eyebrows and makeup.
    /// </summary>
    public class TextureArrayCustomizationItemVariant_SO : CharacterCustomizationItemVariant_SO
    {
    }
}
