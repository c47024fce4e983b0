namespace ELLEDEX.CharacterCreation.Items
{
    /// <summary>
    /// A face accessory; its own type so the head-style grid can only equip face accessories as such.
    /// </summary>
    public class FaceAccessoryCustomizationItemVariant_SO : CharacterCustomizationItemVariant_SO
    {
    }
}
