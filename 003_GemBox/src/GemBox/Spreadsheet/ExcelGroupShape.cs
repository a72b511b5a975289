using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GemBox.DrawingML;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Drawing;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Provides the functionality to render a collection of geometric shapes into a composite picture in a worksheet.
    /// </summary>
    [SuppressMessage("ReSharper", "RedundantBaseQualifier")]
	public sealed partial class ExcelGroupShape : ExcelDrawing, IDrawingContainer, IDrawingItem, IFormatSource, IFormatDataHolder<ShapeFormatData>
	{
		/// <summary>
		/// Creates the shared drawing list before any collection is built. Both constructors chain
		/// here so the typed views always wrap a list that exists.
		/// </summary>
		private ExcelGroupShape()
		{
			drawings = new List<ExcelDrawing>();
		}

		internal ExcelGroupShape(ExcelWorksheet worksheet) : this()
		{
			ArgumentValidator.ThrowIfNull(worksheet, ResourceStrings.GetLabel(-535626133));

			ownerWorksheet = worksheet;
			// Each typed collection is a filtered view over the one shared drawings list. Members
			// of all kinds therefore keep a single common order.
			SetPictures(new ExcelPictureCollection(this, new DrawingListView<ExcelPicture, ExcelDrawing>(drawings)));
			SetCharts(new ExcelChartCollection(this, new DrawingListView<ExcelChart, ExcelDrawing>(drawings)));
			SetShapes(new ExcelShapeCollection(this, new DrawingListView<ExcelShape, ExcelDrawing>(drawings)));
			SetGroupShapes(new ExcelGroupShapeCollection(this, new DrawingListView<ExcelGroupShape, ExcelDrawing>(drawings)));
			SetFormControls(new ExcelFormControlCollection(this, new DrawingListView<ExcelFormControl, ExcelDrawing>(drawings)));
			SetTextBoxes(new ExcelTextBoxCollection(this, new DrawingListView<ExcelTextBox, ExcelDrawing>(drawings)));
		}

		ExcelWorksheet IDrawingContainer.GetWorksheet() => ownerWorksheet;

		/// <summary>
		/// Initializes a new instance of the <see cref="ExcelGroupShape"/> class by copying the specified <paramref name="shape"/> instance.
		/// </summary>
		/// <param name="shape">The instance of the <see cref="ExcelGroupShape"/> class to copy.</param>
		internal ExcelGroupShape(ExcelGroupShape shape) : this()
		{
			// A copy needs a source that belongs to a worksheet. The copy is placed on that same
			// worksheet.
			ArgumentValidator.ThrowIfNull(shape.Worksheet, ResourceStrings.GetLabel(-535508597));

			ownerWorksheet = shape.Worksheet;
			SetPictures(new ExcelPictureCollection(this, new DrawingListView<ExcelPicture, ExcelDrawing>(drawings)));
			SetCharts(new ExcelChartCollection(this, new DrawingListView<ExcelChart, ExcelDrawing>(drawings)));
			SetShapes(new ExcelShapeCollection(this, new DrawingListView<ExcelShape, ExcelDrawing>(drawings)));
			SetGroupShapes(new ExcelGroupShapeCollection(this, new DrawingListView<ExcelGroupShape, ExcelDrawing>(drawings)));
			SetFormControls(new ExcelFormControlCollection(this, new DrawingListView<ExcelFormControl, ExcelDrawing>(drawings)));
			SetTextBoxes(new ExcelTextBoxCollection(this, new DrawingListView<ExcelTextBox, ExcelDrawing>(drawings)));

			// Members are copied in their source order. Each AddCopy appends to the shared list,
			// so a mixed order such as picture, chart, picture stays the same in the copy.
			foreach (ExcelDrawing drawing in shape.drawings)
			{
				switch (drawing)
				{
					case ExcelPicture picture: Pictures.AddCopy(picture);
						break;
					case ExcelChart chart: Charts.AddCopy(chart);
						break;
					case ExcelShape excelShape: Shapes.AddCopy(excelShape);
						break;
					case ExcelGroupShape groupShape: GroupShapes.AddCopy(groupShape);
						break;
					case ExcelFormControl formControl: FormControls.AddCopy(formControl);
						break;
					case ExcelTextBox textBox: TextBoxes().AddCopy(textBox);
						break;
					// Drawing kinds that match no case are left out of the copy.
					default: continue;
				}
			}

			// The position is cloned for the owner worksheet rather than shared with the source. A
			// null placement stays null.
			Placement = shape.Placement?.Clone(ownerWorksheet);
			Rotation = shape.Rotation;
			FlipHorizontal = shape.FlipHorizontal;
			FlipVertical = shape.FlipVertical;
			CopyFormatData(shape.formatData);
		}

		ShapeFormatData IFormatDataHolder<ShapeFormatData>.Field
		{
			get => formatData;
			set => formatData = value;
		}

		/// <summary>
		/// The order matters here. The group's own data is listed before the default data handed to
		/// the format proxy.
		/// </summary>
		private IEnumerable<ShapeFormatData> EnumerateFormatData()
		{
			yield return formatData;
			yield return defaultFormatData;
		}

		/// <summary>
		/// A new proxy is built on every call, so it always works on the current formatData field.
		/// </summary>
		private IFormatAccessor CreateFormatAccessor() => new FormatFieldProxy(this);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal ExcelGroupShapeCollection GroupShapeItems { get => groupShapeItems; private set => groupShapeItems = value; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override ShapeCollectionBase ShapeCollection { get => GroupShapeItems; set => GroupShapeItems = (ExcelGroupShapeCollection) value; }

		internal IEnumerable<ExcelDrawing> GetDrawings() => drawings;
		IEnumerable<ExcelDrawing> IDrawingContainer.GetDrawings() => drawings;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal ExcelDrawingPosition Placement { get => placement; set => placement = value; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal ExcelDrawingPosition Anchor { get => anchor; set => anchor = value; }

		// Public API:

		/// <summary>
		/// Gets the collection of picture drawings in a worksheet.
		/// </summary>
		public ExcelPictureCollection Pictures => pictures;

		private void SetPictures(ExcelPictureCollection value) => pictures = value;

		/// <summary>
		/// Gets the collection of chart drawings in a worksheet.
		/// </summary>
		public ExcelChartCollection Charts => charts;

		private void SetCharts(ExcelChartCollection value) => charts = value;

		/// <summary>
		/// Gets the collection of shape drawings and shape text boxes in a worksheet.
		/// </summary>
		public ExcelShapeCollection Shapes => shapes;

		private void SetShapes(ExcelShapeCollection value) => shapes = value;

		/// <summary>
		/// Gets the collection of group shape drawings in a worksheet.
		/// </summary>
		public ExcelGroupShapeCollection GroupShapes => groupShapes;

		private void SetGroupShapes(ExcelGroupShapeCollection value) => groupShapes = value;
		
		/// <summary>
		/// Gets the collection of form control drawings in a worksheet.
		/// </summary>
		public ExcelFormControlCollection FormControls => formControls;

		private void SetFormControls(ExcelFormControlCollection value) => formControls = value;
		
		internal ExcelTextBoxCollection TextBoxes() => textBoxes;
		
		private void SetTextBoxes(ExcelTextBoxCollection value) => textBoxes = value;
		
		ExcelTextBoxCollection IDrawingContainer.TextBoxes() => TextBoxes();
		
		/// <summary>
		/// Gets or sets the value that specifies whether the shape is flipped horizontally.
		/// </summary>
		public bool FlipHorizontal { get => flipHorizontal; set => flipHorizontal = value; }
		
		/// <summary>
		/// Gets or sets the value that specifies whether the shape is flipped vertically.
		/// </summary>
		public bool FlipVertical { get=> flipVertical; set => flipVertical = value;  }

		/// <summary>
		/// Gets or sets the angle of a clockwise rotation around the shape's center, expressed in degrees.
		/// </summary>
		public double Rotation { get => rotation; set => rotation = value; }

		/// <summary>
		/// Gets the fill formatting for a group shape drawing.
		/// </summary>
		public FillFormat Fill { get => FillFormat.Create(CreateFormatAccessor().GetFill()); [param: AllowNull] set => new FormatFieldProxy(this).SetFillData(value?.Data); }

		/// <summary>
		/// Gets the lines formatting for a group shape drawing.
		/// </summary>
		public LineFormat Outline { get => new LineFormat(CreateFormatAccessor().GetOutline()); [param: AllowNull] set => ((FormatDataStore<LineFormatData>) CreateFormatAccessor().GetOutline()).SetData(value?.Data); }

		private IEnumerable<IFormatAccessor> GetChildFormatAccessors()
		{
			// Only nested groups and shapes take a group fill. Pictures, charts, form controls and
			// text boxes are never visited.
			return GroupShapes.Select(a => a.CreateFormatAccessor())
				.Concat(Shapes.Select(a => a.CreateFormatContext()));
		}

		private void ApplyGroupFill(FillFormatData data)
		{
			foreach (var shapeFormatDataField in GetChildFormatAccessors())
			{
				FieldDescriptor field = shapeFormatDataField.GetFill();

				// A child gets the data only when its fill is the shared GroupFill marker, checked
				// by reference. Children with their own fill keep it.
				if (ReferenceEquals(field.Field, FormatFields.GroupFill))
				{
					// A nested group goes through SetFillData so the fill passes down again to
					// that group's own children, at any depth.
					if (shapeFormatDataField is FormatFieldProxy excelShapeField)
						excelShapeField.SetFillData(data);
					else
						((FormatDataStore<FillFormatData>) field).SetData(data);
				}
			}
		}

		internal override ShapeCollectionBase ResolveGroupShapes(IDrawingContainer container) => container.GroupShapes;

		internal override ExcelDrawing Clone() => new ExcelGroupShape(this);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override string ElementName => ResourceStrings.GetLabel(-535508564);

		IFormatValue IFormatSource.GetThemeValue(FormatPropertyKey key)
		{
			// Any missing link (no collection, worksheet, workbook) gives null. A detached group
			// then has no theme value.
			var styles = GroupShapeItems?.GetOwnerWorksheet()?.Parent?.Styles.GetStyleSheet();

			return styles == null ? (IFormatValue) null : new ThemeFormatValue(styles.GetColor((int) FormatKeyConverter.ToSchemeColor(key)), null);
		}

		IFormatValue IFormatSource.GetDefaultValue() => null;
		
		private sealed class FormatFieldProxy : FormatProxyBase
		{
			private readonly ExcelGroupShape groupShape;

			internal FormatFieldProxy(ExcelGroupShape shape) : base(shape, shape.EnumerateFormatData(), shape, null, null, null) => groupShape = shape;

			protected override ShapeFormatData GetFormatData() => groupShape.formatData;

			protected override void FormatDataValue(ShapeFormatData value) => groupShape.formatData = value;

			protected override FillFormatData GetFillData() => base.GetFillData();

			protected override LineFormatData GetLineFormatData() => base.GetLineFormatData();

			/// <summary>
			/// Applies the fill to this group first, then passes the same data to the children that
			/// inherit the group fill.
			/// </summary>
			internal void SetFillData(FillFormatData data)
			{
				base.ApplyFillData(data);
				groupShape.ApplyGroupFill(data);
			}
		}
	}
}
