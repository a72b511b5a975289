/*
 * DecodeException subtype; its constructor forwards both arguments to the base.
 */
using System;

[Serializable]
internal sealed class TaggedValue4 : DecodeException
{
    /// <exclude/>
    public TaggedValue4(long errorCode, object publicId)
        : base(errorCode, publicId)
    { }
}
