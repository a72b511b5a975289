/*
 * Declares a source of names and a loader that builds resource metadata from a stream source.
 */
using System.Collections.Generic;

#region NameProvider

internal abstract class NameProvider
{
    public abstract IEnumerable<string> GetNames();

    public abstract ResourceMetadata Load(StreamSource2 a);
}
#endregion
