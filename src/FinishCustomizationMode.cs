/*
 * Declares three finish modes, Saved, Locked and Reverted, valued 0 to 2.
 */
namespace ELLEDEX.CharacterCreation
{
    public enum FinishCustomizationMode
    {
        Saved,
        Locked,
        Reverted
    }
}
