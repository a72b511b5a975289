/*
 * Resource collection that also lists directory names as strings.
 */
using System.Collections.Generic;

internal interface INameList
    : IResourceCollection
{
    IEnumerable<string> Directories();
}
