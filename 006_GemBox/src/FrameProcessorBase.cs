using System;

internal abstract partial class FrameProcessorBase : IFrameProcessor, IFrameSink, IDisposable, IAsyncFrameSource
{
}
