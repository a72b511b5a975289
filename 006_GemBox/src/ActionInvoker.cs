/*
 * Runs the first action, then calls the second with 47.
 */
using System;

internal static class ActionInvoker
{
    public static void InvokeBoth(Action<int> second, Action first)
    {
        first();
        second(47);
    }
}
