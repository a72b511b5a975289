/*
 * Static helpers that do nothing or return fixed values: -1 for the index and false for the flag.
 * BeginScope returns a default NoOpScope whose Dispose is empty, so it can sit in a using block
 * without effect.
 */
using System;

#pragma warning disable 1591

internal static class NoOpHelpers
{
    public static int GetNoneIndex()
    {
        return -1;
    }

    public static void SetIndexNoOp(int value)
    {

    }

    public static bool IsNoOp()
    {
        return false;
    }

    public static void SetNoOpFlag(bool value)
    {

    }

    public static void DoNothing()
    {

    }

    public static NoOpScope BeginScope()
    {
        return NoOpScope.CreateDefault();
    }

    public readonly struct NoOpScope : IDisposable
    {
        internal static NoOpScope CreateDefault() { return default(NoOpScope); }

        public bool IsEmpty()
        {
            // Both queries return false, even for the default instance.
            return false;
        }

        public bool IsCanceled()
        {
            return false;
        }

        public void Dispose()
        {

        }
    }
}

#pragma warning restore 1591
