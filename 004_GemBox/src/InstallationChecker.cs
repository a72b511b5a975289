/*
 * Reports whether a browser executable exists in a utility folder under the directory named by an
 * environment variable. IsAvailable checks the variable, builds the path through
 * GetInstallDirectory and tests whether the file exists. It stores the answer in a static field,
 * so the check and its logging run once per process for all instances. IsWindows stands apart and
 * only reads the OS platform.
 */
#region Usings

using System;
using System.IO;

#endregion

internal sealed class InstallationChecker
{
    #region Fields

    /// <summary>
    /// Null until the first IsAvailable call, then holds its result for every instance. Later
    /// changes to the variable or the file are not seen.
    /// </summary>
    private static bool? IsInstalledBool;
    private Logger Logger;

    #endregion
    #region Constructors

    public InstallationChecker(Logger Logger)
    {
        this.Logger = Logger;
    }

    #endregion
    #region Methods

    #region IsAvailable

    /// <summary>
    /// Gets a bool representing whether or not the executable is installed
    /// </summary>
    public bool IsAvailable()
    {
        if (IsInstalledBool.HasValue)
        {
            return IsInstalledBool.Value;
        }

        Logger.Log("Examining installed Chrome browser.");
        // This runs before GetInstallDirectory because Path.Combine throws ArgumentNullException
        // when the variable is unset.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(Constants.EnvironmentVariableName)))
        {
            Logger.Log("Environment variable for Chrome's exe could not be found.");
            IsInstalledBool = false;
            return false;
        }

        Logger.Log("Found Chrome's environment variable");
        var fullPath = Path.Combine(GetInstallDirectory(), Constants.ChromeExeName);
        var isExistent = File.Exists(fullPath);
        Logger.Log(fullPath + (isExistent ? " exists." : " does not exist."));

        IsInstalledBool = isExistent;
        return isExistent;
    }

    #endregion
    #region GetInstallDirectory

    /// <summary>
    /// Gets the directory of the executable
    /// </summary>
    public static string GetInstallDirectory()
    {
        // For example, a variable value "C:\Apps" gives "C:\Apps" joined with the utility folder
        // name. This throws when the variable is unset.
        return Path.Combine(
            Environment.GetEnvironmentVariable(Constants.EnvironmentVariableName),
            Constants.PdfUtilityFolder);
    }

    #endregion
    #region IsWindows

    /// <summary>
    /// Gets a bool representing whether or not the current OS is Windows
    /// </summary>
    public static bool IsWindows()
    {
        return Environment.OSVersion.Platform == PlatformID.Win32NT;
    }

    #endregion

    #endregion
}
