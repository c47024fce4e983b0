/*
 * Declares five customization modes, with None as the zero default.
 */
namespace ELLEDEX.CharacterCreation
{
    public enum CharacterCustomizationMode
    {
        None,
        BodyBase,
        BodyStyle,
        HeadBase,
        HeadStyle
    }
}
