using UnityEngine;

namespace ELLEDEX.CharacterCreation.Items
{
    /// <summary>
    /// A face archetype. Resting faces belong to a face, so the resting-face grid lists those of
    /// the equipped face.
    /// </summary>
    public class FaceCustomizationItemData : CharacterCustomizationItemVariant_SO
    {
        #region Fields & Properties

        [SerializeField] private FacialExpressionCustomizationItemVariant_SO[] m_arRestingFaces = new FacialExpressionCustomizationItemVariant_SO[0];

        public FacialExpressionCustomizationItemVariant_SO[] arRestingFaces { get => this.m_arRestingFaces; }

        #endregion Fields & Properties
    }
}
