/*
 * Declares entry points into the native UnityWindowsPowerFunctions library for reboot, shutdown,
 * logoff, workstation lock and a Windows version check. Each action returns an int from the native
 * side, which the callers shown ignore.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace WindowsPowerFunctions
{
    public static class WinRebootAndShutdown
    {
        [DllImport("UnityWindowsPowerFunctions")]
        public static extern int DoWindowsReboot();
        [DllImport("UnityWindowsPowerFunctions")]
        public static extern int DoWindowsShutdown();

        [DllImport("UnityWindowsPowerFunctions")]
        public static extern int DoWindowsLogoff();
        [DllImport("UnityWindowsPowerFunctions")]
        public static extern int DoWindowsLockWorkStation();

        // Is Windows 7 SP1 or above?
        [DllImport("UnityWindowsPowerFunctions")]
        public static extern bool IsWindowsVersionAbove7SP1();
    }
}
