using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

internal abstract class StreamSourceBase
{
    private readonly Stream baseStream;

    internal StreamSourceBase(Stream baseStream)
    {
        this.baseStream = baseStream;
    }

    protected Stream GetBaseStream() => baseStream;
}
