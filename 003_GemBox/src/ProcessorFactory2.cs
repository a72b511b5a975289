/// <summary>
/// Image operation built around a Vector4Action: CreateProcessor builds the frame processor from
/// the options and render options, wraps the action in OperationInvoker, and combines the two into
/// the returned processor.
/// </summary>
internal sealed class ProcessorFactory2 : Operation {

    #region Constructors

    public ProcessorFactory2(Vector4Action action, ConversionOptions2 options) {
        this.action = action;
        this.options = options;
    }

    #endregion


    #region Methods

    public Vector4Action Operation2 {
        get { return action; }
    }

    public ConversionOptions2 GetOptions() {
        return options;
    }

    public IQuantizer<TPixel> CreateProcessor<TPixel>(Configuration configuration, ImageFrame<TPixel> frame, RenderOptions renderOptions) where TPixel : unmanaged, IPixel<TPixel> {
        apt<TPixel> d = new apt<TPixel>(configuration, GetOptions(), frame, renderOptions);
        OperationInvoker e = new OperationInvoker(Operation2);
        // The invoker is a struct passed by readonly reference and named as a type argument, so
        // the combined processor is specialised for it rather than calling through an interface
        // reference.
        return new gjm<TPixel, apt<TPixel>, OperationInvoker>(d, in e);
    }

    #endregion


    #region Instance fields

    private readonly Vector4Action action;
    private readonly ConversionOptions2 options;

    #endregion

    #region Nested types

    /// <summary>
    /// Adapter from Vector4Action to IVector4Writer.
    /// </summary>
    internal readonly struct OperationInvoker : IVector4Writer {

        #region Constructors

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public OperationInvoker(Vector4Action action) {
            this.action = action;
        }

        #endregion


        #region Methods

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void WriteVectors(System.Span<System.Numerics.Vector4> vectors, IdentityTransform transform) {
            // The whole span goes to the action; the transform argument is ignored.
            action.Invoke(vectors);
        }

        #endregion


        #region Instance fields

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly Vector4Action action;

        #endregion
    }

    #endregion
}
