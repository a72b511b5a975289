/*
 * Wraps pixel resources, reports brgi as its size, and disposes brgg and brgh when it is disposed,
 * skipping either one if it is null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;


internal sealed class DisposableHolder<T> : bxh<T>
    where T : unmanaged, IPixel<T>
{

    [SpecialName]
    public override int Size() {
        return brgi;
    }

    protected override void Dispose6(bool disposing) {
        brgg?.Dispose();
        ((IDisposable)brgh)?.Dispose();
    }

}
