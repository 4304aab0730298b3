/* Stands in for the native plugin UnityWindowsPowerFunctions: each call is printed and answers
   success; nothing reboots, shuts down, logs off or locks. */
#include <stdio.h>

static int say(const char *call)
{
    printf("%s\n", call);
    fflush(stdout);
    return 1;
}

int DoWindowsReboot(void)
{
    return say("DoWindowsReboot");
}

int DoWindowsShutdown(void)
{
    return say("DoWindowsShutdown");
}

int DoWindowsLogoff(void)
{
    return say("DoWindowsLogoff");
}

int DoWindowsLockWorkStation(void)
{
    return say("DoWindowsLockWorkStation");
}

int IsWindowsVersionAbove7SP1(void)
{
    return say("IsWindowsVersionAbove7SP1");
}
