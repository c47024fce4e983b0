namespace ELLEDEX.CharacterCreation.Items
{
    /// <summary>
    /// Glasses; their own type so the head-style grid can only equip glasses as such.
    /// </summary>
    public class GlassesCustomizationItemVariant_SO : CharacterCustomizationItemVariant_SO
    {
    }
}
