// Stand-in for Rewired (ReInput): plain replacement with only the members that src/ calls, plus host setters.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// Entry point of the input library. Players are made on first use, one per id (0, 1, ...).
    /// </summary>
    public static class ReInput
    {
        private static readonly PlayerHelper playerHelper = new PlayerHelper();

        static ReInput()
        {
            // The engine host's reset (between tests) forgets all players and their state.
            EngineHost.ResetHooks += playerHelper.Clear;
        }

        public static PlayerHelper players
        {
            get { return playerHelper; }
        }

        public sealed class PlayerHelper
        {
            private readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

            internal PlayerHelper()
            {
            }

            /// <summary>Returns the player with this id, or null for a negative id.</summary>
            public Player GetPlayer(int playerId)
            {
                if (playerId < 0)
                {
                    return null;
                }
                Player player;
                if (!byId.TryGetValue(playerId, out player))
                {
                    player = new Player();
                    byId[playerId] = player;
                }
                return player;
            }

            internal void Clear()
            {
                byId.Clear();
            }
        }

        // Host: presses or releases an action of a player; takes effect in the next stepped frame.
        public static void SetButton(int playerId, string actionName, bool pressed)
        {
            players.GetPlayer(playerId).SetActionValue(actionName, pressed ? 1f : 0f);
        }

        // Host: sets an axis action of a player (a non-zero value also reads as a pressed button).
        public static void SetAxis(int playerId, string actionName, float value)
        {
            players.GetPlayer(playerId).SetActionValue(actionName, value);
        }

        // Host: makes the player's controller of this type the last active one.
        public static void SetLastActiveController(int playerId, ControllerType type)
        {
            players.GetPlayer(playerId).controllers.SetLastActive(type);
        }

        // Host: the level last set on a vibration motor of a player (0 when stopped).
        public static float GetVibration(int playerId, int motorIndex)
        {
            return players.GetPlayer(playerId).GetMotorLevel(motorIndex);
        }
    }
}
