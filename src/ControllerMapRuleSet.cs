/*
 * Declares one rule set, Save_Filebrowser, which is also the zero default.
 */
namespace ELLEDEX.InputUtils
{
    public enum ControllerMapRuleSet
    {
        Save_Filebrowser
    }
}
