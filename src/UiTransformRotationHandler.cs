using UnityEngine;
using UnityEngine.EventSystems;

namespace ELLEDEX.UI.Core.CustomControls
{
    /// <summary>
    /// A horizontal drag over this area turns the target about its vertical axis.
    /// </summary>
    public class UiTransformRotationHandler : MonoBehaviour, IDragHandler
    {
        [SerializeField] private float m_fDegreesPerPixel = 0.5f;

        private Transform m_target = null;
        private Vector3 m_v3InitialRotation = default;
        private bool m_bInputsEnabled = false;

        /// <summary>
        /// Remembers the target's rotation, which ResetRotation gives back.
        /// </summary>
        public void SetTarget(Transform _target)
        {
            this.m_target = _target;

            if (this.m_target != null)
                this.m_v3InitialRotation = this.m_target.localEulerAngles;
        }

        public void EnableInputs() => this.m_bInputsEnabled = true;

        public void DisableInputs() => this.m_bInputsEnabled = false;

        public void ResetRotation()
        {
            if (this.m_target != null)
                this.m_target.localEulerAngles = this.m_v3InitialRotation;
        }

        public void OnDrag(PointerEventData _eventData)
        {
            if (!this.m_bInputsEnabled || this.m_target == null)
                return;

            // Dragging right turns the character's front to the right, so the angle decreases.
            this.m_target.localEulerAngles += new Vector3(0, -_eventData.delta.x * this.m_fDegreesPerPixel, 0);
        }
    }
}
