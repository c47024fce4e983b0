using System;
using UnityEngine;

namespace ELLEDEX.Loca
{
    /// <summary>
    /// A text shown to the player; this build holds one language, so the text is given as it is.
    /// </summary>
    [Serializable]
    public class CustomLocalizedString
    {
        [SerializeField] private string m_strText = null;

        public string strGetLocalizedText()
        {
            return this.m_strText;
        }
    }
}
