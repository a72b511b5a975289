/*
 * Reports runtime switches. Only the environment check varies: it is true when EMAIL_RUNTIME_FLAG
 * is set to any value, and the three mode checks always return false.
 */
using System;

internal static class RuntimeFeatures
{
    public static bool HasEnvironmentFlag()
    {
        return Environment.GetEnvironmentVariable("EMAIL_RUNTIME_FLAG") != null;
    }

    public static bool IsLegacyModeEnabled()
    {
        return false;
    }

    public static bool IsStrictModeEnabled()
    {
        return false;
    }

    public static bool IsCompatibilityModeEnabled()
    {
        return false;
    }
}
