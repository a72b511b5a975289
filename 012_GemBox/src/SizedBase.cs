/*
 * Base class holding a descriptor, an index and the environment's newline string for subclasses.
 */
using System;

internal abstract class SizedBase
{
    protected internal DescriptorBox Descriptor;

    protected internal int Index;

    protected internal static readonly string NewLine = Environment.NewLine;

    protected internal SizedBase(DescriptorBox descriptor, int index) : base()
    {
        Descriptor = descriptor;
        Index = index;
    }
}
