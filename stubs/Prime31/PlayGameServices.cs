// Stand-in for Prime31's Google Play Game Services plugin: a local sign-in and achievement steps kept in memory.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class GPGManager
    {
        public static event Action<string> authenticationSucceededEvent;
        public static event Action<string> authenticationFailedEvent;
        public static event Action userSignedOutEvent;

        internal static void OnAuthenticationSucceeded(string playerId)
        {
            if (authenticationSucceededEvent != null)
            {
                authenticationSucceededEvent(playerId);
            }
        }

        internal static void OnUserSignedOut()
        {
            if (userSignedOutEvent != null)
            {
                userSignedOutEvent();
            }
        }
    }

    public class GPGPlayerInfo
    {
        public string name = string.Empty;
        public string avatarUrl = string.Empty;
    }

    public static class PlayGameServices
    {
        private static GPGPlayerInfo player;

        /// <summary>
        /// Steps added up per achievement id.
        /// </summary>
        public static Dictionary<string, int> achievementSteps = new Dictionary<string, int>();

        /// <summary>
        /// Signs in the local user of this machine.
        /// </summary>
        public static void authenticate()
        {
            player = new GPGPlayerInfo();
            player.name = Environment.UserName;
            // This fires at once inside authenticate, not later as with the plugin.
            // authenticationFailedEvent is never raised.
            GPGManager.OnAuthenticationSucceeded(player.name);
        }

        public static void signOut()
        {
            player = null;
            GPGManager.OnUserSignedOut();
        }

        public static bool isSignedIn()
        {
            return player != null;
        }

        public static GPGPlayerInfo getLocalPlayerInfo()
        {
            return player != null ? player : new GPGPlayerInfo();
        }

        public static void incrementAchievement(string achievementId, int numSteps)
        {
            int steps;
            achievementSteps.TryGetValue(achievementId, out steps);
            // Steps add up with no cap, and a new id starts at 0, unlike Play's fixed step totals.
            achievementSteps[achievementId] = steps + numSteps;
        }
    }
}
