using LB_Utility.Singletons;
using Rewired;
using System.Collections.Generic;

namespace ELLEDEX.InputUtils
{
    /// <summary>
    /// Keeps a stack of controller map rule sets; every player always gets the one on top, so a
    /// dialog can push its own and pop it to give back the one before.
    /// </summary>
    public class RewiredControllerManager : MonoBehaviourSingleton<RewiredControllerManager>
    {
        private readonly List<ControllerMapRuleSet> m_liRuleSets = new List<ControllerMapRuleSet>();

        public void PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet _eRuleSet)
        {
            this.m_liRuleSets.Add(_eRuleSet);
            this.ApplyTopRuleSet();
        }

        public void PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet _eRuleSet)
        {
            this.m_liRuleSets.RemoveAt(this.m_liRuleSets.LastIndexOf(_eRuleSet));
            this.ApplyTopRuleSet();
        }

        private void ApplyTopRuleSet()
        {
            string strRuleSet = this.m_liRuleSets.Count > 0 ? this.m_liRuleSets[this.m_liRuleSets.Count - 1].ToString() : null;

            foreach (Player player in ReInput.players.AllPlayers)
                player.ruleSet = strRuleSet;
        }
    }
}
