using System;
using System.Collections.Generic;

namespace Shotcrete
{
    /// <summary>
    /// Work that the acquisition settings queue while they are read from their file (such as moving an old setting
    /// to its new form) and do once, when the settings are complete.
    /// </summary>
    public static class SettingsManager
    {
        private static readonly List<Action<ShotcreteAcquisitonSettings>> s_AfterLoad = new List<Action<ShotcreteAcquisitonSettings>>();

        public static void FireAfterLoadOnce(Action<ShotcreteAcquisitonSettings> action)
        {
            lock (s_AfterLoad)
            {
                s_AfterLoad.Add(action);
            }
        }

        /// <summary>
        /// Does the queued work on the settings just loaded, and forgets it.
        /// </summary>
        internal static ShotcreteAcquisitonSettings Loaded(ShotcreteAcquisitonSettings settings)
        {
            Action<ShotcreteAcquisitonSettings>[] actions;
            lock (s_AfterLoad)
            {
                actions = s_AfterLoad.ToArray();
                s_AfterLoad.Clear();
            }

            foreach (var action in actions)
            {
                action(settings);
            }

            return settings;
        }
    }
}
