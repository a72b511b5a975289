/*
 * Holds one sequence of names, produced once at type initialization by PropertyRegistry.psm from
 * this type and eleven label strings.
 */
using System.Collections.Generic;

internal static class SupportedNames
{
  public static readonly IEnumerable<string> names = PropertyRegistry.psm(typeof(SupportedNames), new string[] { StringTable.GetLabel(-535462955), StringTable.GetLabel(-535807151), StringTable.GetLabel(-535463057), StringTable.GetLabel(-535462565), StringTable.GetLabel(-535462535), StringTable.GetLabel(-535819604), StringTable.GetLabel(-535462547), StringTable.GetLabel(-535462766), StringTable.GetLabel(-535462582), StringTable.GetLabel(-535601676), StringTable.GetLabel(-535592758) });
}
