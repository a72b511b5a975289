/*
 * Read once at type initialisation, this is true whenever the variable exists, regardless of its
 * value.
 */
using System;

internal static class MglProtocolCheck {

	public static readonly bool Enabled = Environment.GetEnvironmentVariable(ResourceStrings.GetString(-1865147082)) != null;

}
