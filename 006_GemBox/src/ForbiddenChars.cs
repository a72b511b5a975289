// The list of refused licence keys in the shape its caller uses; the list is not part of this source, so reading it throws (no key passes).
using System;
using System.Collections.Generic;

internal static class ForbiddenChars
{
    internal static IEnumerable<char[]> Entries =>
        throw new InvalidOperationException("The list of refused licence keys is not part of this source.");
}
