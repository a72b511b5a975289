/*
 * Provides a shared encoding whose TryAppendValue always returns false, reports zero length and
 * leaves the builder untouched.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

internal class BaseEncoding
{
    public BaseEncoding()
    {
    }

    public static readonly BaseEncoding Default = new BaseEncoding();

    public virtual bool TryAppendValue(ByteSegment segment, int code, StringBuilder builder, out int length)
    {
        length = 0;
        return false;
    }
}
