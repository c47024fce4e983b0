// Stand-in for the Rewired input package: no engine and no devices here. The host presses and
// releases buttons and plugs joysticks in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ActionIdPropertyAttribute : Attribute
    {
        public ActionIdPropertyAttribute(Type _type) { }
    }

    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();

        public class PlayerHelper
        {
            private readonly List<Player> m_liPlayers = new List<Player> { new Player() };

            public IList<Player> AllPlayers => this.m_liPlayers;
            public Player GetPlayer(int _iPlayerId) => this.m_liPlayers[_iPlayerId];
        }
    }

    public class Player
    {
        private readonly Dictionary<int, int> m_dicPressedFrames = new Dictionary<int, int>();

        public ControllerHelper controllers { get; } = new ControllerHelper();

        /// <summary>The controller map rule set that the game gave this player.</summary>
        public string ruleSet { get; set; }

        /// <summary>Down in the frame after the host pressed it.</summary>
        public bool GetButtonDown(int _iActionId) => this.m_dicPressedFrames.TryGetValue(_iActionId, out int iFrame) && iFrame == Time.frameCount;
        public bool GetButton(int _iActionId) => this.m_dicPressedFrames.ContainsKey(_iActionId);

        /// <summary>The host's press (held until released) or release of a button.</summary>
        public void SetButton(int _iActionId, bool _bDown)
        {
            if (!_bDown)
                this.m_dicPressedFrames.Remove(_iActionId);
            else if (!this.GetButton(_iActionId))
                this.m_dicPressedFrames[_iActionId] = Time.frameCount + 1;
        }

        public class ControllerHelper
        {
            /// <summary>Set by the host when it plugs a joystick in or out.</summary>
            public int joystickCount { get; set; }
        }
    }
}
