using UnityEngine;

namespace com.torvinex.common
{
    public static class Logger
    {
        /// <summary>
        /// Logs one warning line on the given channel, its parts joined.
        /// </summary>
        public static void WarnCh(string channel, params object[] parts)
        {
            Debug.LogWarning("[" + channel + "] " + string.Concat(parts));
        }
    }
}
