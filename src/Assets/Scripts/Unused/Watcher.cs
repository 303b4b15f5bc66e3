/*
 * Times code sections. Start must run first; each Restart then logs a label with the time since
 * the previous Start or Restart and starts a new stopwatch.
 */
using System.Diagnostics;
using UnityEngine;

namespace Assets.Scripts.Unused
{
    public static class Watcher
    {
        private static Stopwatch sw;
        public static void Start()
        {
            sw = Stopwatch.StartNew();
        }

        public static void Restart(string message = "T")
        {
            Logr.Log("{0}: {1}", message, sw.Elapsed);
            sw = Stopwatch.StartNew();
        }
    }
}
