/*
 * Gives UI code one place to read player 0's Rewired buttons, control the mouse cursor and play
 * the shared menu sounds. The cursor is shown while at least one object is registered as needing
 * it, and that rule is re-applied every Update. The sound methods are static and reach the
 * serialized clips through the singleton Instance.
 */
using ELLEDEX.Audio;
using LB_Utility.Singletons;
using Rewired;
using RewiredConsts;
using System.Collections.Generic;
using UnityEngine;

namespace ELLEDEX.UI.Core
{
    /// <summary>
    /// The UI's view of player 0's input, the mouse cursor and the shared UI sounds.
    /// </summary>
    public class UIManager : MonoBehaviourSingleton<UIManager>
    {
        #region Fields & Properties

        [SerializeField] private AudioClipData m_sfxMenuBack = null;
        [SerializeField] private AudioClipData m_sfxSwitchPage = null;

        /// <summary>
        /// Kept as a Rewired action id so it can be picked in the inspector; UISubmit is the
        /// default.
        /// </summary>
        [SerializeField, ActionIdProperty(typeof(Actions))]
        private int m_iUISubmitAction = Actions.UISubmit;

        /// <summary>
        /// Everything that needs the mouse; the cursor is visible while there is one.
        /// </summary>
        private readonly HashSet<object> m_hsMouseDependencies = new HashSet<object>();

        /// <summary>
        /// Looked up on every use instead of cached, so each query asks Rewired for player 0
        /// afresh.
        /// </summary>
        private Player m_player => ReInput.players.GetPlayer(0);

        public int iUISubmitAction { get => this.m_iUISubmitAction; }

        #endregion Fields & Properties

        #region Input

        private void Update()
        {
            // Running every frame, this shows the cursor within one frame for a dependency added
            // without immediate apply. It also overrides any other code that set Cursor.visible
            // directly.
            this.ApplyCursorVisibility();
        }

        public bool bButtonDown(int _iActionId) => this.m_player.GetButtonDown(_iActionId);

        public bool bButtonHeld(int _iActionId) => this.m_player.GetButton(_iActionId);

        public bool bUiSwitchLeftPrimaryInputDown() => this.bButtonDown(Actions.UISwitchPageLeft);

        public bool bUiSwitchRightPrimaryInputDown() => this.bButtonDown(Actions.UISwitchPageRight);

        /// <summary>
        /// True while player 0 has any joystick assigned, whether or not it was used this frame.
        /// </summary>
        public bool bUiPlayerJoystickInput() => this.m_player.controllers.joystickCount > 0;

        #endregion Input

        #region Mouse

        /// <summary>
        /// Without _bApplyImmediately the cursor follows in the next Update.
        /// </summary>
        public void AddPlayerMouseDependency(object _dependency, bool _bApplyImmediately)
        {
            // A set, so registering the same object twice counts once: add A, add A, then remove A
            // leaves no dependency and the cursor hidden.
            this.m_hsMouseDependencies.Add(_dependency);

            if (_bApplyImmediately)
                this.ApplyCursorVisibility();
        }

        public void RemovePlayerMouseDependency(object _dependency, bool _bApplyImmediately)
        {
            this.m_hsMouseDependencies.Remove(_dependency);

            if (_bApplyImmediately)
                this.ApplyCursorVisibility();
        }

        private void ApplyCursorVisibility()
        {
            Cursor.visible = this.m_hsMouseDependencies.Count > 0;
        }

        #endregion Mouse

        #region Audio

        public static void PlayMenuBackSFX()
        {
            UIAudio.PlayOneShot(Instance.m_sfxMenuBack);
        }

        public static void PlaySwitchPageSFX()
        {
            UIAudio.PlayOneShot(Instance.m_sfxSwitchPage);
        }

        #endregion Audio
    }
}
