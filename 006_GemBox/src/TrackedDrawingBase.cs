/*
 * Passes two writers, five flags and a handler unchanged to SourceBase.
 */
using System;

internal sealed class TrackedDrawingBase : SourceBase { internal TrackedDrawingBase (ByteWriter input, ByteWriter output, bool option1, bool option2, bool option3, bool option4, bool option5, EventHandler<gab> handler) : base(input, output, option1, option2, option3, option4, option5, handler)
{
}
}
