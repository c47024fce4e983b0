namespace ELLEDEX.CharacterCreation.Items
{
    /// <summary>
    /// A hairstyle; its own type so the head-style grid can only equip hairstyles as such.
    /// </summary>
    public class HairstyleCustomizationItemData : CharacterCustomizationItemVariant_SO
    {
    }
}
