using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.DrawingML;
using GemBox.Spreadsheet.Drawing;

namespace GemBox.Spreadsheet {
	/// <summary>
	/// Represents a shape in a worksheet.
	/// </summary>
	public sealed class ExcelShape : ExcelDrawing, IColorSource, IShapeDescriptor, IFormatHolder<ShapeFormatData> {
		private static readonly ShapeStyle connectorStyle;
		private static readonly ShapeStyle shapeStyle;

		private TextBox text;
		private ShapeFormatData formatData;
		private ShapeStyle style;
		private TextProperties textProperties;
		private bool flipHorizontal;
		private bool flipVertical;
		private double rotation;

		/// <summary>
		/// The shape type must be set before the style, because IsConnectorShape reads ShapeType to
		/// choose between the two defaults.
		/// </summary>
		internal ExcelShape(ShapeType shapeType) {
			this.SetShapeType(shapeType);
			this.SetAdjustValues(new Dictionary<string, double>());
			// Every new shape gets the same static style instance by reference; it is not copied.
			this.SetStyle(this.IsConnectorShape() ? connectorStyle : shapeStyle);
		}

		static ExcelShape() {
			connectorStyle = new ShapeStyle(
				new StyleIndexReference(0, new ColorReference(ColorDataName.ThemeAccent1, new List<ColorTransform>())),
				new StyleIndexReference(1, new ColorReference(ColorDataName.ThemeAccent1, new List<ColorTransform>())),
				new StyleIndexReference(0, new ColorReference(ColorDataName.ThemeAccent1, new List<ColorTransform>())),
				new FontReference(FontScheme.Minor, new ColorReference(ColorDataName.ThemeText1, new List<ColorTransform>()))
			);
			// Differs from the connector default: fill uses index 1, the line uses index 2 with a
			// 0.5 shade of the accent, and text uses Light1 instead of Text1.
			shapeStyle = new ShapeStyle(
				new StyleIndexReference(1, new ColorReference(ColorDataName.ThemeAccent1, new List<ColorTransform>())),
				new StyleIndexReference(2, new ColorReference(ColorDataName.ThemeAccent1, new List<ColorTransform>() { new ColorTransform(ColorTransformType.Shade, 0.5) })),
				new StyleIndexReference(0, new ColorReference(ColorDataName.ThemeAccent1, new List<ColorTransform>())),
				new FontReference(FontScheme.Minor, new ColorReference(ColorDataName.ThemeLight1, new List<ColorTransform>()))
			);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string Name { get; set; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal ExcelShapeCollection ShapeCollection { get; private set; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override IShapeCollection Container {
			get { return ShapeCollection; }
			// The cast throws InvalidCastException if the container is not an
			// ExcelShapeCollection.
			set { ShapeCollection = (ExcelShapeCollection) value; }
		}

		ShapeFormatData IFormatHolder<ShapeFormatData>.Field {
			get { return formatData; }
			set { formatData = value; }
		}

		/// <summary>
		/// Yields format sources in priority order: the shape's own data first, then defaults
		/// derived from the style. The iterator is lazy, so the style is read when the sequence is
		/// enumerated, not when it is created.
		/// </summary>
		private IEnumerable<ShapeFormatData> CreateFieldSource() {
			yield return this.formatData;

			// Without a style, only the shape's own data is offered and there are no fallback
			// defaults.
			if (this.GetStyle() == null)
				yield break;

			// When a style reference is missing, the fill falls back to RGB(68, 114, 196) and the
			// outline to RGB(47, 82, 143), always with a solid dash type.
			yield return new ShapeFormatData() {
				Fill = new SolidFillFormatData() { Color = this.GetStyle().bwja()?.ckvr() ?? new ColorValue(RgbColor.cnhp(68, 114, 196), null) },
				Outline = new LineFormatData() {
					Width = GetOutlineWidth(this.GetStyle().bwjb()?.ckvq()),
					DashType = LineDashType.Solid,
					Fill = new SolidFillFormatData() { Color = this.GetStyle().bwjb()?.ckvr() ?? new ColorValue(RgbColor.cnhp(47, 82, 143), null) }
				}
			};
		}

		/// <summary>
		/// Maps a style line index to a width: 0 gives 0, then each step adds 6350 (1 gives 6350, 2
		/// gives 12700, 3 gives 19050). A null or any other index gives 12700, the same as index 2.
		/// </summary>
		private static long GetOutlineWidth(int? index) {
			return index == 0 ? 0 :
			    index == 1 ? 6350 :
			    index == 2 ? 12700 :
			    index == 3 ? 19050 :
			    12700;
		}

		internal IFormatAccessor GetFormatContext() {
			return new FormatAccessor(this, CreateFieldSource(), this, null, null, null);
		}

		internal ShapeStyle GetStyle() {
			return style;
		}
		
		internal void SetStyle(ShapeStyle value) {
			style = value;
		}

		internal TextProperties GetTextProperties() {
			return textProperties;
		}

		internal void SetTextProperties(TextProperties value) {
			textProperties = value;
		}

		/// <summary>
		/// Gets the type of the shape.
		/// </summary>
		public ShapeType ShapeType { get; private set; }

		internal void SetShapeType(ShapeType value) {
			this.ShapeType = value;
		}

		/// <summary>
		/// Gets the shape adjust values.
		/// </summary>
		public IDictionary<string, double> AdjustValues { get; private set; }

		internal void SetAdjustValues(IDictionary<string, double> value) {
			this.AdjustValues = value;
		}

		/// <summary>
		/// Gets or sets the shape fill.
		/// </summary>
		public FillFormat Fill {
			get { return FillFormat.dboh(this.GetFormatContext().__n41d35c04bfba8dffa3fa03f1()); }
			[param: AllowNull]
			set {
				var context = this.GetFormatContext();
				var fill = value?.dgoe;
				((IDataHolder<FillFormatData>) context.__n41d35c04bfba8dffa3fa03f1()).SetData(fill);

				// Clearing the fill also resets TagSet on the shape's own format data.
				if (fill == null)
					((IDataHolder<ShapeFormatData>) context).SetData<object>(ShapeFormatData.TagSet, null);
			}
		}

		/// <summary>
		/// Gets or sets the shape outline.
		/// </summary>
		public LineFormat Outline {
			get { return new LineFormat(this.GetFormatContext().__n36fc6c219a6dbcbafef60f89()); }
			[param: AllowNull]
			set {
				var context = this.GetFormatContext();
				var line = value?.dgof;
				((IDataHolder<LineFormatData>) context.__n36fc6c219a6dbcbafef60f89()).SetData(line);

				// Same reset as for Fill, applied when the outline is cleared.
				if (line == null)
					((IDataHolder<ShapeFormatData>) context).SetData<object>(ShapeFormatData.TagSet, null);
			}
		}

		/// <summary>
		/// Gets the shape text.
		/// </summary>
		public TextBox Text {
			get {
				// Created lazily on first access, so reading Text always yields a non-null box.
				if (this.text == null)
					this.text = new TextBox((ExcelDrawing) this);

				return this.text;
			}
		}

		internal void SetText(TextBox value) {
			this.text = value;
			// The value must not be null, since it is rebound to this shape straight away.
			this.text.dbsk(this);
		}

		/// <summary>
		/// Gets or sets a value indicating whether shape should be flipped horizontally (from left to right).
		/// </summary>
		public bool FlipHorizontal {
			get { return this.flipHorizontal; }
			set { this.flipHorizontal = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether shape should be flipped vertically (from top to bottom).
		/// </summary>
		public bool FlipVertical {
			get { return this.flipVertical; }
			set { this.flipVertical = value; }
		}

		/// <summary>
		/// Gets or sets the shape rotation in degrees.
		/// </summary>
		public double Rotation {
			get { return this.rotation; }
			set { this.rotation = value; }
		}


		/// <summary>
		/// Brings the shape to the front, so that it shows in front of any overlapping shapes.
		/// </summary>
		public void BringToFront() {
			// Does nothing while the shape is not in a shape collection.
			this.ShapeCollection?.BringToFront(this);
		}

		/// <summary>
		/// Brings the shape forward one shape in z-order.
		/// </summary>
		/// <remarks>This method has no effect if the shape is not in a collection of shapes.</remarks>
		public void BringForward() {
			this.ShapeCollection?.BringForward(this);
		}

		/// <summary>
		/// Moves the shape at the back, so that it shows behind any overlapping shapes.
		/// </summary>
		public void SendToBack() {
			this.ShapeCollection?.SendToBack(this);
		}

		/// <summary>
		/// Sends the shape backward one shape in z-order.
		/// </summary>
		/// <remarks>This method has no effect if the shape is not in a collection of shapes.</remarks>
		public void SendBackward() {
			this.ShapeCollection?.SendBackward(this);
		}

		/// <summary>
		/// Moves the shape in z-order.
		/// </summary>
		/// <param name="relativeIndex">The number of shape positions to move the shape.</param>
		/// <remarks>This method has no effect if the shape is not in a collection of shapes.</remarks>
		public void MoveZIndex(int relativeIndex) {
			this.ShapeCollection?.MoveZIndex(this, relativeIndex);
		}


		internal override IShapeCollection SelectShapes(DrawingContext context) {
			return context.Shapes;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override string ElementName {
			get { return ElementNames.cpwm(-530484790); }
		}


		/// <summary>
		/// Relies on enum declaration order; the two ranges must stay contiguous, or connectors
		/// will be misclassified.
		/// </summary>
		internal bool IsConnectorShape() {
			return (this.ShapeType >= ShapeType.Line && this.ShapeType <= ShapeType.StraightConnector1) ||
			       (this.ShapeType >= ShapeType.BentConnector2 && this.ShapeType <= ShapeType.CurvedConnector5);
		}


		IColor IColorSource.__n5071a916d487ece947dd94bd(ColorDataName name) {
			// Returns null when the shape has no collection, no parent, or no theme.
			ThemeColors theme = this.ShapeCollection?.dchf()?.Parent?.Styles.czou();

			if (theme != null)
				return new ColorValue(theme.adjm((int) ColorMapper.atpm(name)), null);

			return null;
		}

		IColor IColorSource.__n8c488a00918db67a3271fe5b() {
			return this.GetStyle()?.bwja().ckvr();
		}
	}
}
