using System;

internal abstract partial class CacheHandle
:
    IHandle,
    IStatus,
    IDisposable,
    IHoldable
{
}
