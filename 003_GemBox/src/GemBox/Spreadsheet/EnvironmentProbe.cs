/*
 * Provides four static checks on the process environment, each using a name taken from
 * StringTable. One tests whether an environment variable exists and one whether a variable is
 * non-empty. One tests whether a file exists, and one whether a file's text starts with a given
 * prefix, ignoring case.
 */
using System;
using System.IO;

namespace GemBox.Spreadsheet
{
    internal static class EnvironmentProbe
    {
        public static bool IsEnvFlagDefined() {
            return Environment.GetEnvironmentVariable(StringTable.GetLabel(-535398805)) != null;
        }

        public static bool HasMarkerFileHeader() {
            return File.Exists(StringTable.GetLabel(-535462525)) && File.ReadAllText(StringTable.GetLabel(-535462525)).StartsWith(StringTable.GetLabel(-535462495), StringComparison.OrdinalIgnoreCase);
        }

        public static bool MarkerFileExists() {
            return File.Exists(StringTable.GetLabel(-535462435));
        }

        public static bool IsEnvValueSet() {
            return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable(StringTable.GetLabel(-535398818)));
        }
    }
}
