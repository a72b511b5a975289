/*
 * Holds one base URI, built once by resolving a label against ApplicationInfo.cgvz().
 */
using System;

internal static class PackUriHelper
{
  public static readonly Uri PackBaseUri = new Uri(new Uri(ApplicationInfo.cgvz()), StringTable.GetLabel(-535403405));
}
