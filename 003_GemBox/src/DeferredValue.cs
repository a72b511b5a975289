/*
 * An annotation type that registers a factory building it from a PdfDictionary2 when the type is
 * first initialized. Its rectangle cannot be set and CloneWithRect yields null. Its state object
 * is created on first request as a bjy over this annotation and then reused.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;


internal sealed class DeferredValue : AnnotationBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CacheEntry state;

    static DeferredValue()
    {
        ObjectCollectionBase.RegisterHelper(ControlFactories.shx<DeferredValue>(new Func<PdfDictionary2, DeferredValue>(dictionary => new DeferredValue(dictionary))));
    }

    private DeferredValue(PdfDictionary2 dictionary) : base(dictionary)
    {
    }

    private protected override void SetRectCore(BoundingRect2 rect)
    {
        throw new System.InvalidOperationException();
    }

    [SpecialName]
    public override ValueType GetAnnotationType() => AnnotationBase.bvem(this.bveh);

    [SpecialName]
    private protected override CacheEntry GetStateCore() => this.state ?? (this.state = (CacheEntry) new bjy((AnnotationBase) this));

    internal override AnnotationBase CloneWithRect(BoundingRect2 rect)
    {
        return null;
    }
}
