using System.Collections.Generic;
using GemBox.Spreadsheet.Drawing;
using GemBox.DrawingML;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Represents a shape in an Excel file.
    /// </summary>
    /// <remarks>When only the <see cref="ShapeType" /> property is specified, an automatic style variation will be chosen for the shape.</remarks>
    public sealed class ExcelShape : ExcelDrawing, IFormatSource, IDrawingItem, IFormatDataHolder<ShapeFormatData>
    {
        /// <summary>
        /// Default style shared by every line and connector shape, so it must not be changed in
        /// place. Both color entries use accent 1; the entry at index 1 of the second slot yields a
        /// 6350-unit outline width in the fallback built by EnumerateFormatData.
        /// </summary>
        private static readonly ArgumentGroup lineStyle = new ArgumentGroup(
            new IndexedEntry(0, new SchemeColor(FormatPropertyKey.ThemeAccent1, new List<ColorTransform>())),
            new IndexedEntry(1, new SchemeColor(FormatPropertyKey.ThemeAccent1, new List<ColorTransform>())),
            new IndexedEntry(0, new SchemeColor(FormatPropertyKey.ThemeAccent1, new List<ColorTransform>())),
            new ColorMapData(Severity.Minor, new SchemeColor(FormatPropertyKey.ThemeText1, new List<ColorTransform>())));

        /// <summary>
        /// Default style shared by all non-line shapes. The second slot uses index 2 (12700-unit
        /// outline) with accent 1 shaded to 0.5; the font color is light 1 instead of text 1.
        /// </summary>
        private static readonly ArgumentGroup fillStyle = new ArgumentGroup(
            new IndexedEntry(1, new SchemeColor(FormatPropertyKey.ThemeAccent1, new List<ColorTransform>())),
            new IndexedEntry(2, new SchemeColor(FormatPropertyKey.ThemeAccent1, new List<ColorTransform>() { new ColorTransform(ColorTransformKind.Shade, 0.5) })),
            new IndexedEntry(0, new SchemeColor(FormatPropertyKey.ThemeAccent1, new List<ColorTransform>())),
            new ColorMapData(Severity.Minor, new SchemeColor(FormatPropertyKey.ThemeLight1, new List<ColorTransform>())));

        private TextBox textBox;
        private string label;
        private ExcelShapeCollection shapeCollection;
        private ShapeFormatData formatData;
        private ArgumentGroup style;
        private ChartData bodyProperties;
        private ShapeType shapeType;
        private IDictionary<string, double> adjustValues;
        private bool flipHorizontal;
        private bool flipVertical;
        private double rotation;

        internal ExcelShape(ShapeType shapeType)
        {
            this.SetShapeType(shapeType);
            // Initialize the adjustment values.
            this.SetAdjustValues(new Dictionary<string, double>());
            // Must run after SetShapeType, because IsLineShape reads ShapeType to pick the style.
            this.SetStyle(this.IsLineShape() ? lineStyle : fillStyle);
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal string Label { get => this.label; set => this.label = value; }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal ExcelShapeCollection ShapeCollection { get => this.shapeCollection; private set => this.shapeCollection = value; }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal override ShapeCollectionBase Collection { get => this.ShapeCollection; set => this.ShapeCollection = (ExcelShapeCollection)value; }


        ShapeFormatData? IFormatDataHolder<ShapeFormatData>.Field { get => this.formatData; set => this.formatData = value; }

        /// <summary>
        /// The shape's own format data is yielded before the style-derived data. The style is
        /// re-read on every enumeration, so a later SetStyle changes the derived values.
        /// </summary>
        private IEnumerable<ShapeFormatData> EnumerateFormatData()
        {
            yield return this.formatData;

            if (this.GetStyle() is { } style)
            {
                // Built fresh from the style. The width maps the second slot's index to EMUs at
                // 12700 per point: 0→0, 1→6350 (0.5 pt), 2→12700 (1 pt), 3→19050 (1.5 pt); any
                // other index, or a missing slot, gives 12700.
                yield return new ShapeFormatData
                {
                    Fill = new SolidFillFormatData { Color = style.GetFirst()?.GetTarget() ?? new ThemeFormatValue(ColorMath.FromRgb(68, 114, 196), null) },
                    Outline = new LineFormatData
                    {
                        Width = style.GetSecond()?.GetIndex() switch { 0 => 0, 1 => 6350, 2 => 12700, 3 => 19050, _ => 12700 },
                        DashType = DashType.Solid,
                        Fill = new SolidFillFormatData { Color = style.GetSecond()?.GetTarget() ?? new ThemeFormatValue(ColorMath.FromRgb(47, 82, 143), null) },
                    },
                };
            }
        }

        /// <summary>
        /// A new accessor is built on each call, so it reflects the current format data and style.
        /// </summary>
        internal IFormatAccessor CreateFormatContext() => new FormatProxyBase(this, this.EnumerateFormatData(), this, null, null, null);


        internal ArgumentGroup? GetStyle() => this.style;
        internal void SetStyle(ArgumentGroup? value) => this.style = value;

        internal ChartData? GetBodyProperties() => this.bodyProperties;
        internal void SetBodyProperties(ChartData? value) => this.bodyProperties = value;


        /// <summary>
        /// Gets the shape type of the shape.
        /// </summary>
        public ShapeType ShapeType { get => this.shapeType; }

        internal void SetShapeType(ShapeType value) => this.shapeType = value;

        /// <summary>
        /// Gets the dictionary of shape adjustments.
        /// </summary>
        public IDictionary<string, double> AdjustValues { get => this.adjustValues; }

        internal void SetAdjustValues(IDictionary<string, double> value) => this.adjustValues = value;


        /// <summary>
        /// Gets or sets the fill format of the shape.
        /// </summary>
        /// <remarks>If not specified, an automatic style variation will be chosen for the shape.</remarks>
        public FillFormat Fill
        {
            get => FillFormat.Create(this.CreateFormatContext().GetFillData());
            [param: global::System.Diagnostics.CodeAnalysis.AllowNull]
            set
            {
                var data = this.CreateFormatContext();
                var f = value?.FormatData;

                ((FormatDataStore<FillFormatData>)data.GetFillData()).SetData(f);

                // Assigning null clears the fill entry and also resets TagSet on the shape-level
                // data.
                if (f == null)
                    ((FormatDataStore<ShapeFormatData>)data).SetData<object>(ShapeFormatData.TagSet, null);
            }
        }

        /// <summary>
        /// Gets or sets the outline format of the shape.
        /// </summary>
        /// <remarks>If not specified, an automatic style variation will be chosen for the shape.</remarks>
        public LineFormat Outline
        {
            get => new(this.CreateFormatContext().GetLineData());
            [param: global::System.Diagnostics.CodeAnalysis.AllowNull]
            set
            {
                var data = this.CreateFormatContext();
                var f = value?.FormatData;

                ((FormatDataStore<LineFormatData>)data.GetLineData()).SetData(f);

                // Assigning null clears the outline entry and also resets TagSet on the
                // shape-level data.
                if (f == null)
                    ((FormatDataStore<ShapeFormatData>)data).SetData<object>(ShapeFormatData.TagSet, null);
            }
        }

        /// <summary>
        /// Gets the text of the shape.
        /// </summary>
        public TextBox Text
        {
            get
            {
                // Created on first access, so this getter never returns null.
                if (this.textBox == null)
                    this.textBox = new TextBox((ExcelDrawing)this);

                return this.textBox;
            }
        }

        internal void SetText(TextBox value)
        {
            this.textBox = value;
            // A box assigned here is re-parented to this shape.
            this.textBox.SetParent(this);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the shape is flipped horizontally.
        /// </summary>
        public bool FlipHorizontal { get => this.flipHorizontal; set => this.flipHorizontal = value; }

        /// <summary>
        /// Gets or sets a value indicating whether the shape is flipped vertically.
        /// </summary>
        public bool FlipVertical { get => this.flipVertical; set => this.flipVertical = value; }

        /// <summary>
        /// Gets or sets the rotation of the shape.
        /// </summary>
        public double Rotation { get => this.rotation; set => this.rotation = value; }

        /// <summary>
        /// Brings the shape in front of all other shapes.
        /// </summary>
        public void BringToFront() => this.ShapeCollection?.BringToFront(this);

        /// <summary>
        /// Brings the shape one step forward.
        /// </summary>
        public void BringForward() => this.ShapeCollection?.BringForward(this);

        /// <summary>
        /// Sends the shape behind all other shapes.
        /// </summary>
        public void SendToBack() => this.ShapeCollection?.SendToBack(this);

        /// <summary>
        /// Sends the shape one step backward.
        /// </summary>
        public void SendBackward() => this.ShapeCollection?.SendBackward(this);

        /// <summary>
        /// Moves the shape by the specified number of steps in the z-order.
        /// </summary>
        /// <param name="relativeIndex">The number of steps to move the shape.</param>
        public void MoveZIndex(int relativeIndex) => this.ShapeCollection?.MoveZIndex(this, relativeIndex);

        internal override ShapeCollectionBase SelectCollection(IDrawingContainer container) => container.Shapes;

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal override string ElementName => ResourceStrings.GetLabel(-535507056);

        internal bool IsLineShape()
        {
            var type = this.ShapeType;
            // Relies on the declaration order of ShapeType. A member inserted between these bounds
            // would be treated as a line shape.
            return (type >= ShapeType.Line && type <= ShapeType.StraightConnector)
                || (type >= ShapeType.BentConnector2 && type <= ShapeType.CurvedConnector5);
        }


        /// <summary>
        /// Returns null when the shape is not in a collection or has no worksheet or workbook to
        /// supply a color scheme.
        /// </summary>
        IFormatValue? IFormatSource.GetThemeColor(FormatPropertyKey key)
            => this.ShapeCollection?.GetWorksheet()?.Parent?.Styles.GetColorScheme() is { } colorScheme ? new ThemeFormatValue(colorScheme.GetColor((int)FormatKeyConverter.ToSchemeColor(key)), null) : null;

        /// <summary>
        /// Returns null when no style is set.
        /// </summary>
        IFormatValue? IFormatSource.GetDefaultColor() => this.GetStyle()?.GetFirst().GetTarget();
    }
}
