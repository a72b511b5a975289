internal sealed partial class FormatDataInterner : IFormatBatch<GemBox.Spreadsheet.Drawing.ShapeFormatData>, IFormatBatch<GemBox.DrawingML.TextFormatData>, IFormatNotifier<GemBox.Spreadsheet.Drawing.ShapeFormatData>, IFormatNotifier<FormatKey>, IFormatNotifier<GemBox.DrawingML.SolidFillFormatData>, IFormatNotifier<GemBox.DrawingML.PatternFillFormatData>, IFormatNotifier<GemBox.DrawingML.GradientFillFormatData>, IFormatNotifier<GemBox.DrawingML.PictureFillFormatData>, IFormatNotifier<GemBox.DrawingML.LineFormatData>, IFormatNotifier<GemBox.DrawingML.TextFormatData>, IFormatNotifier<GemBox.Spreadsheet.Drawing.TextParagraphFormatData>, IFormatNotifier<GemBox.Spreadsheet.Drawing.TextBoxFormatData> {
    /// <summary>
    /// Holds shape-format items handed to Enqueue until BatchProcessor.Process takes them; only
    /// shape and text formats have such a queue, matching the two IFormatBatch interfaces.
    /// </summary>
    private System.Collections.Generic.Queue<IPendingItem<GemBox.Spreadsheet.Drawing.ShapeFormatData>> pendingShapeFormats;
    private System.Collections.Generic.Queue<IPendingItem<GemBox.DrawingML.TextFormatData>> pendingTextFormats;
    /// <summary>
    /// Maps each shape format to itself, so a lookup with an equal but distinct value can yield the
    /// instance already stored; the other self-keyed dictionaries below follow the same pattern for
    /// their own types.
    /// </summary>
    private System.Collections.Generic.Dictionary<GemBox.Spreadsheet.Drawing.ShapeFormatData, GemBox.Spreadsheet.Drawing.ShapeFormatData> shapeFormats;
    private System.Collections.Generic.Dictionary<FormatKey, FormatKey> formatKeys;
    private System.Collections.Generic.Dictionary<GemBox.DrawingML.LineFormatData, GemBox.DrawingML.LineFormatData> lineFormats;
    /// <summary>
    /// Unlike the other dictionaries, keys here are FormatToken values wrapped in IdentityWrapper
    /// rather than the tokens themselves.
    /// </summary>
    private System.Collections.Generic.Dictionary<IdentityWrapper<FormatToken>, IdentityWrapper<FormatToken>> formatTokens;
    private System.Collections.Generic.Dictionary<GemBox.DrawingML.TextFormatData, GemBox.DrawingML.TextFormatData> textFormats;
    private System.Collections.Generic.Dictionary<GemBox.Spreadsheet.Drawing.TextParagraphFormatData, GemBox.Spreadsheet.Drawing.TextParagraphFormatData> textParagraphFormats;
    private System.Collections.Generic.Dictionary<GemBox.Spreadsheet.Drawing.TextBoxFormatData, GemBox.Spreadsheet.Drawing.TextBoxFormatData> textBoxFormats;

    /// <summary>
    /// Every collection is created here, so no method meets a null field; a new instance starts
    /// with empty queues and dictionaries.
    /// </summary>
    public FormatDataInterner() {
        pendingShapeFormats = new System.Collections.Generic.Queue<IPendingItem<GemBox.Spreadsheet.Drawing.ShapeFormatData>>();
        pendingTextFormats = new System.Collections.Generic.Queue<IPendingItem<GemBox.DrawingML.TextFormatData>>();
        shapeFormats = new System.Collections.Generic.Dictionary<GemBox.Spreadsheet.Drawing.ShapeFormatData, GemBox.Spreadsheet.Drawing.ShapeFormatData>();
        formatKeys = new System.Collections.Generic.Dictionary<FormatKey, FormatKey>();
        lineFormats = new System.Collections.Generic.Dictionary<GemBox.DrawingML.LineFormatData, GemBox.DrawingML.LineFormatData>();
        formatTokens = new System.Collections.Generic.Dictionary<IdentityWrapper<FormatToken>, IdentityWrapper<FormatToken>>();
        textFormats = new System.Collections.Generic.Dictionary<GemBox.DrawingML.TextFormatData, GemBox.DrawingML.TextFormatData>();
        textParagraphFormats = new System.Collections.Generic.Dictionary<GemBox.Spreadsheet.Drawing.TextParagraphFormatData, GemBox.Spreadsheet.Drawing.TextParagraphFormatData>();
        textBoxFormats = new System.Collections.Generic.Dictionary<GemBox.Spreadsheet.Drawing.TextBoxFormatData, GemBox.Spreadsheet.Drawing.TextBoxFormatData>();
    }
    /// <summary>
    /// Hands the item to BatchProcessor.Process with the shape queue, the shape dictionary, the
    /// literal 500 and this instance; pairing the shape queue with the shape dictionary keeps shape
    /// items apart from text items.
    /// </summary>
    public void Enqueue(IPendingItem<GemBox.Spreadsheet.Drawing.ShapeFormatData> a) {
        BatchProcessor.Process<GemBox.Spreadsheet.Drawing.ShapeFormatData>(pendingShapeFormats, a, 500, shapeFormats, this);
    }
    /// <summary>
    /// Same call as the shape overload, but with the text queue and text dictionary and the same
    /// literal 500.
    /// </summary>
    public void Enqueue(IPendingItem<GemBox.DrawingML.TextFormatData> a) {
        BatchProcessor.Process<GemBox.DrawingML.TextFormatData>(pendingTextFormats, a, 500, textFormats, this);
    }
}
