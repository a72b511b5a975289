/// <summary>
/// Every AddAll overload ends in the first one, which dispatches each shape of the sequence against
/// the cache with one context, value and target, then returns the same cache so calls can be
/// chained. Overloads without a context take one from TransformExtensions2.ToDescriptor(cache), and
/// overloads taking an IValue wrap it in a ValueSourceAdapter first. SetGraphicsStateOperator is an
/// operator whose Execute forwards its first operand to the sink and whose Build validates operands
/// through OperatorFactory.&lt;/br&gt;
/// </summary>
internal static class ContentExtensions {
    public static CacheBase AddAll(
        this CacheBase cache,
        TransformContext context,
        EquatableBase value,
        ITransformableSequence shapes,
        IPathShape target) {

        // Dispatch runs once per shape in enumeration order, so an empty sequence leaves the cache
        // untouched.
        foreach (IPathShape shape in shapes) {
            DispatchExtensions.Dispatch(
                cache,
                context,
                value,
                shape,
                target
            );
        }

        return cache;
    }

    public static CacheBase AddAll(
        this CacheBase cache,
        EquatableBase value,
        ITransformableSequence shapes,
        IPathShape target) {

        // The context is derived from the cache itself before delegating to the overload that
        // takes a context.
        return cache.AddAll(
            TransformExtensions2.ToDescriptor(cache),
            value,
            shapes,
            target
        );
    }

    public static CacheBase AddAll(
        this CacheBase cache,
        TransformContext context,
        IValue value,
        ITransformableSequence shapes,
        IPathShape target) {

        // The cast picks the EquatableBase overload, so that this call does not resolve back to
        // itself.
        return cache.AddAll(
            context,
            (EquatableBase)new ValueSourceAdapter(value),
            shapes,
            target
        );
    }

    public static CacheBase AddAll(
        this CacheBase cache,
        IValue value,
        ITransformableSequence shapes,
        IPathShape target) {

        return cache.AddAll(
            (EquatableBase)new ValueSourceAdapter(value),
            shapes,
            target
        );
    }
}

/// <summary>
/// Operator with fixed metadata whose Execute hands its single operand to the sink.
/// </summary>
internal sealed class SetGraphicsStateOperator : ColorFunctionBase {
    public SetGraphicsStateOperator() {
    }

    public ColorSpace5 StateKind() {
        return ColorSpace5.ri;
    }

    public GraphicsState Category() {
        return GraphicsState.GeneralGraphicsState;
    }

    public int __n6bcef0eff565d4a5ecd1c1fc() {
        return 135;
    }

    public void Execute(
        ContentOperandList operands,
        OperandSink sink) {
        // The operand list must hold at least one entry, and the first must be a BinarySequence,
        // or the cast throws.
        sink.__nc099e8ca2d2a9017873c01da((BinarySequence)operands[0]);
    }

    public ErrorInfo Build(
        ContentOperandList operands) {
        // Checks the operands against ValueKind.Name through the shared factory and returns the
        // resulting error information.
        return OperatorFactory.alpn(
            this,
            operands,
            ValueKind.Name
        );
    }
}
