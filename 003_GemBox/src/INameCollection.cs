/*
 * Resource lookup that can also enumerate the names it holds.
 */
using System.Collections.Generic;

internal interface INameCollection : IResourceLookup
{
  IEnumerable<string> GetNames();
}
