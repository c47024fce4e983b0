namespace ELLEDEX.CharacterCreation.Items
{
    /// <summary>
    /// A resting face; offered through the face it belongs to, not the container's lists.
    /// </summary>
    public class FacialExpressionCustomizationItemVariant_SO : CharacterCustomizationItemVariant_SO
    {
    }
}
