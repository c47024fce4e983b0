/*
 * Declares the one method a type implements to supply its tooltip string.
 */
namespace ELLEDEX.UI.Core.Tooltips
{
    public interface ITooltipProvider
    {
        string strGetTooltip();
    }
}
