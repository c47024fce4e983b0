using UnityEngine;

namespace ELLEDEX.CharacterCreation.Items
{
    /// <summary>
    /// A body archetype. Its body type picks which icon every item grid shows.
    /// </summary>
    public class BodyTypeCustomizationItemData : CharacterCustomizationItemVariant_SO
    {
        #region Fields & Properties

        [SerializeField] private BodyType m_eBodyType = default;

        public BodyType eBodyType { get => this.m_eBodyType; }

        #endregion Fields & Properties
    }
}
