/*
 * Two sealed types: a codec for unmanaged elements that reports a fixed element size and passes
 * whole spans to a shared encoder, and a node type that registers its own factory once and refuses
 * to flush or build a session.
 */
using System;

internal sealed class UnmanagedSpanCodec<T0> : ElementCodec<T0> where T0 : unmanaged, IUnmanagedElement<T0>
{
    public UnmanagedSpanCodec(ElementBuffer<T0> buffer, CodecOptions options, CodecSettings settings, EncodingOptions encodingOptions)
        : base(buffer, options, settings, encodingOptions)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int ElementSize()
    {
        return 8;
    }

    protected override void EncodeElements(Span<T0> source, Span<byte> destination)
    {
        // Every element of source is encoded in one call, with the count taken from source.Length.
        UnsafeEncoder<T0>.Instance.Encode(GetEncodingOptions(), source, destination, source.Length);
    }
}

internal sealed class ContextFactory : NodeBase
{
    static ContextFactory()
    {
        // The constructor is private, so the registry can only create instances through this
        // delegate bound to the holder's Create.
        TypeRegistry.Register(ReflectionHelper.CreateFactory<ContextFactory>(new Func<ParseContext, ContextFactory>(FactoryHolder.Instance.Create)));
    }

    private ContextFactory(ParseContext context)
        : base(context)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override NodeKind Kind()
    {
        return NodeKind.Unknown;
    }

    internal override void Flush()
    {
        throw new NotSupportedException();
    }

    private protected override Session BuildSession()
    {
        throw new NotSupportedException();
    }

    [Serializable]
    private sealed class FactoryHolder
    {
        public static readonly FactoryHolder Instance = new FactoryHolder();

        internal ContextFactory Create(ParseContext context)
        {
            return new ContextFactory(context);
        }
    }
}
