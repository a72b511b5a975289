internal static partial class CanvasExtensions {
    /// <summary>
    /// Runs a caller's drawing action on a Canvas3 by wrapping it in a private CanvasOperation and
    /// passing that to DocumentExtensions.Execute. The CanvasOperation carries the settings, the
    /// action and a mutate flag. Apply sets mutate to true and returns nothing. ApplyCaptured sets
    /// it to false and, once Execute returns, returns the Canvas3 held in the operation's result
    /// field. Overloads without settings first look them up from the canvas, and ApplyFilters
    /// chains filters over a Canvas2.
    /// </summary>
    public static void Apply(this Canvas3 canvas, System.Action<Canvas2> operation) {
        Apply(canvas, DocumentExtensions.GetSettings(canvas), operation);
    }
    /// <summary>
    /// Arguments are checked in the order settings, canvas, action, and the disposed check comes
    /// last. As a result, Execute is never reached with a null argument or a disposed canvas.
    /// </summary>
    public static void Apply(this Canvas3 canvas, ExecutionSettings settings, System.Action<Canvas2> operation) {
        Guard.NotNull<ExecutionSettings>(settings, ResourceStrings.GetString(-1865255759));
        Guard.NotNull<Canvas3>(canvas, ResourceStrings.GetString(-1865252223));
        Guard.NotNull<System.Action<Canvas2>>(operation, ResourceStrings.GetString(-1865159373));
        canvas.EnsureNotDisposed();
        // Passing true as mutate is the only thing that separates this path from ApplyCaptured,
        // apart from reading back the result.
        DocumentExtensions.Execute(canvas, new CanvasExtensions.CanvasOperation(settings, operation, true));
    }
    public static void Apply<TPixel>(this Image<TPixel> image, System.Action<Canvas2> operation) where TPixel : unmanaged, IPixel<TPixel> {
        // The image is cast to Canvas3 only to fetch its default settings; the image itself is
        // what gets passed on.
        Apply<TPixel>(image, DocumentExtensions.GetSettings((Canvas3)image), operation);
    }
    public static void Apply<TPixel>(this Image<TPixel> image, params ImageFilter[] filters) where TPixel : unmanaged, IPixel<TPixel> {
        // Uses the same settings lookup as the action overload, then hands the filters to the
        // overload that takes explicit settings.
        Apply<TPixel>(image, DocumentExtensions.GetSettings((Canvas3)image), filters);
    }
    public static Canvas3 ApplyCaptured(this Canvas3 canvas, System.Action<Canvas2> operation) {
        return ApplyCaptured(canvas, DocumentExtensions.GetSettings(canvas), operation);
    }
    public static Canvas3 ApplyCaptured(this Canvas3 canvas, ExecutionSettings settings, System.Action<Canvas2> operation) {
        Guard.NotNull<ExecutionSettings>(settings, ResourceStrings.GetString(-1865255759));
        Guard.NotNull<Canvas3>(canvas, ResourceStrings.GetString(-1865252223));
        Guard.NotNull<System.Action<Canvas2>>(operation, ResourceStrings.GetString(-1865159373));
        canvas.EnsureNotDisposed();
        // The operation is kept in a local rather than created inline, because its result has to
        // be read after Execute finishes.
        CanvasExtensions.CanvasOperation canvasOperation = new CanvasExtensions.CanvasOperation(settings, operation, false);
        DocumentExtensions.Execute(canvas, canvasOperation);
        // Returns whatever the operation's result field holds at this point; nothing in this
        // method assigns it.
        return canvasOperation.GetResult();
    }
    /// <summary>
    /// Each filter gets the canvas returned by the previous one, so the array order is the order of
    /// application. An empty array returns the input canvas unchanged.
    /// </summary>
    public static Canvas2 ApplyFilters(this Canvas2 canvas, ImageFilter[] filters) {
        foreach (ImageFilter filter in filters) {
            canvas = canvas.ApplyFilter(filter);
        }
        return canvas;
    }
    /// <summary>
    /// Holds everything Execute needs for one run. The result field starts as null and is written
    /// only through SetResult.
    /// </summary>
    private sealed class CanvasOperation : CanvasOperationBase {
        private readonly ExecutionSettings settings;
        private readonly System.Action<Canvas2> operation;
        private readonly bool mutate;
        private Canvas3 result;
        public CanvasOperation(ExecutionSettings settings, System.Action<Canvas2> operation, bool mutate) {
            this.settings = settings;
            this.operation = operation;
            this.mutate = mutate;
        }
        public Canvas3 GetResult() {
            return result;
        }
        private void SetResult(Canvas3 value) {
            result = value;
        }
    }
}
