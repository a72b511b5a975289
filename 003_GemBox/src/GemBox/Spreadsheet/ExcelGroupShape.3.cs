namespace GemBox.Spreadsheet
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using GemBox.DrawingML;
	using GemBox.Spreadsheet.Charts;
	using GemBox.Spreadsheet.Drawing;

	/// <summary>
	/// Represents an Excel worksheet group shape of drawings.
	/// </summary>
	/// <remarks>
	/// <para>
	/// For instructions on how to create <see cref="ExcelGroupShape"/>, please see the <see cref="GroupShapes"/> collection.
	/// </para>
	/// <para>
	/// This class allows you to manage drawing group properties, such as rotation, horizontal and vertical flipping, and
	/// front-to-back ordering.
	/// </para>
	/// </remarks>
	public sealed partial class ExcelGroupShape : ExcelDrawing, IDrawingContainer, IDrawingOwner, IThemeContainer
	{
		private ExcelWorksheet worksheet;
		private FillData fillData;
		private LineFormatData outlineData;
		private readonly List<ExcelDrawing> drawings;
		private object tag;
		private readonly FillDataController fillDataController;
		private readonly LineFormatDataController outlineDataController;
		private ExcelGroupShapeCollection groupShapeCollection;
		private ExcelDrawingPosition from;
		private ExcelDrawingPosition to;
		private bool flipHorizontal;
		private bool flipVertical;
		private double rotation;

		/// <summary>
		/// Shared setup for both public-facing constructors. The controllers read and write this
		/// group's own fill and outline through the callbacks below.
		/// </summary>
		private ExcelGroupShape()
		{
			drawings = new List<ExcelDrawing>
			{
			};
			fillDataController = new FillDataController(
				this,
				GetInheritedFillData,
				GetFillThemeColor,
				SetFillThemeColor,
				null);
			outlineDataController = new LineFormatDataController(
				this,
				GetInheritedOutlineData,
				GetOutlineThemeColor,
				SetOutlineThemeColor);
		}

		internal ExcelGroupShape(ExcelWorksheet worksheet) : this()
		{
			Utility.AssertReferenceNonNull(worksheet, nameof(worksheet));
			this.worksheet = worksheet;

			// All six collections wrap the same drawings list, so one list holds every member in
			// insertion order, whatever its type.
			Pictures = new ExcelPictureCollection(this, new CastingList<ExcelPicture, ExcelDrawing>(drawings));
			Charts = new ExcelChartCollection(this, new CastingList<ExcelChart, ExcelDrawing>(drawings));
			Shapes = new ExcelShapeCollection(this, new CastingList<ExcelShape, ExcelDrawing>(drawings));
			GroupShapes = new ExcelGroupShapeCollection(this, new CastingList<ExcelGroupShape, ExcelDrawing>(drawings));
			FormControls = new ExcelFormControlCollection(this, new CastingList<ExcelFormControl, ExcelDrawing>(drawings));
			Others = new OtherDrawingCollection(this, new CastingList<OtherDrawing, ExcelDrawing>(drawings));
		}

		/// <summary>
		/// Copy constructor. Each member is copied into the collection matching its runtime type,
		/// so the copy's members are new objects owned by this group. A drawing that matches none
		/// of the cases is not copied.
		/// </summary>
		internal ExcelGroupShape(ExcelGroupShape sourceGroupShape) : this()
		{
			Utility.AssertReferenceNonNull(sourceGroupShape.Worksheet, nameof(sourceGroupShape.Worksheet));
			worksheet = sourceGroupShape.Worksheet;

			Pictures = new ExcelPictureCollection(this, new CastingList<ExcelPicture, ExcelDrawing>(drawings));
			Charts = new ExcelChartCollection(this, new CastingList<ExcelChart, ExcelDrawing>(drawings));
			Shapes = new ExcelShapeCollection(this, new CastingList<ExcelShape, ExcelDrawing>(drawings));
			GroupShapes = new ExcelGroupShapeCollection(this, new CastingList<ExcelGroupShape, ExcelDrawing>(drawings));
			FormControls = new ExcelFormControlCollection(this, new CastingList<ExcelFormControl, ExcelDrawing>(drawings));
			Others = new OtherDrawingCollection(this, new CastingList<OtherDrawing, ExcelDrawing>(drawings));

			foreach (ExcelDrawing iDrawing in sourceGroupShape.drawings)
			{
				switch(iDrawing)
				{
					case ExcelPicture picture:
						Pictures.AddCopy(picture);
						break;

					case ExcelChart chart:
						Charts.AddCopy(chart);
						break;

					case ExcelShape shape:
						Shapes.AddCopy(shape);
						break;

					case ExcelGroupShape groupShape:
						GroupShapes.AddCopy(groupShape);
						break;

					case ExcelFormControl formControls:
						FormControls.AddCopy(formControls);
						break;

					case OtherDrawing otherDrawing:
						Others.AddCopy(otherDrawing);
						break;
				}
			}

			// From is null when the source has no start position. Otherwise it is cloned against
			// this group's worksheet.
			From = sourceGroupShape.From?.Clone(worksheet);
			Rotation = sourceGroupShape.Rotation;
			FlipHorizontal = sourceGroupShape.FlipHorizontal;
			FlipVertical = sourceGroupShape.FlipVertical;
			// With onlyOverrideDefault set, copied shapes keep any fill of their own. Only shapes
			// whose fill is still AutomaticFillData take the group fill.
			SetFillData((FillData)sourceGroupShape.Fill.Data?.Clone(), true);
		}

		ExcelWorksheet IDrawingContainer.Worksheet
		{
			get
			{
				return worksheet;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}

		internal FillDataController FillDataController
		{
			get
			{
				return fillDataController;
			}
		}

		internal LineFormatDataController OutlineDataController
		{
			get
			{
				return outlineDataController;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal ExcelGroupShapeCollection GroupShapeCollection
		{
			get
			{
				return groupShapeCollection;
			}
			private set
			{
				groupShapeCollection = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override IDrawingCollection InternalCollection
		{
			get
			{
				return GroupShapeCollection;
			}

			set
			{
				// Only an ExcelGroupShapeCollection can be assigned here; any other collection
				// type throws InvalidCastException.
				GroupShapeCollection = (ExcelGroupShapeCollection) value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal ExcelDrawingPosition From
		{
			get
			{
				return from;
			}
			set
			{
				from = value;
			}
		}

		/// <summary>
		/// Gets the end position.
		/// </summary>
		/// <value>The end position.</value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal ExcelDrawingPosition To
		{
			get
			{
				return to;
			}
			set
			{
				to = value;
			}
		}

		/// <summary>
		/// Gets the collection of pictures.
		/// </summary>
		/// <value>The pictures.</value>
		public ExcelPictureCollection Pictures { get; private set; }

		/// <summary>
		/// Gets the collection of charts.
		/// </summary>
		/// <value>The charts.</value>
		public ExcelChartCollection Charts { get; private set; }

		/// <summary>
		/// Gets the collection of shapes.
		/// </summary>
		/// <value>The shapes.</value>
		public ExcelShapeCollection Shapes { get; private set; }

		/// <summary>
		/// Gets the collection of group groupShapes.
		/// </summary>
		/// <value>The groupShapes.</value>
		public ExcelGroupShapeCollection GroupShapes { get; private set; }

		/// <summary>
		/// Gets the collection of form controls in the group shape.
		/// </summary>
		public ExcelFormControlCollection FormControls { get; private set; }

		internal OtherDrawingCollection Others
		{
			get;
			private set;
		}

		OtherDrawingCollection IDrawingContainer.Others
		{
			get
			{
				return Others;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the shape is flipped horizontally.
		/// </summary>
		public bool FlipHorizontal
		{
			get
			{
				return flipHorizontal;
			}
			set
			{
				flipHorizontal = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the shape is flipped vertically.
		/// </summary>
		public bool FlipVertical
		{
			get
			{
				return flipVertical;
			}
			set
			{
				flipVertical = value;
			}
		}

		/// <summary>
		/// Gets or sets the shape rotation, in degrees. Clockwise rotation has positive values, while counter-clockwise
		/// rotation has negative values.
		/// </summary>
		/// <value>The rotation, in degrees.</value>
		public double Rotation
		{
			get
			{
				return rotation;
			}
			set
			{
				rotation = value;
			}
		}

		/// <summary>
		/// Yields the collections in a fixed order: pictures, charts, shapes, groups, form
		/// controls, then others.
		/// </summary>
		internal IEnumerable<IDrawingCollection> EnumerateCollections()
		{
			yield return Pictures;
			yield return Charts;
			yield return Shapes;
			yield return GroupShapes;
			yield return FormControls;
			yield return Others;

			yield break;
		}

		/// <summary>
		/// Gets the fill of the group shape.
		/// </summary>
		/// <seealso cref="FillFormat"/>
		public GemBox.Spreadsheet.Drawing.FillFormat Fill
		{
			get
			{
				return GemBox.Spreadsheet.Drawing.FillFormat.CreateFrom(FillDataController);
			}
			[param: AllowNull]
			set
			{
				SetFillData(value?.Data, false);
			}
		}

		/// <summary>
		/// Gets the line format used when drawing the group shape border.
		/// </summary>
		/// <seealso cref="GemBox.Spreadsheet.Drawing.LineFormat"/>
		public GemBox.Spreadsheet.Drawing.LineFormat Outline
		{
			get
			{
				return new GemBox.Spreadsheet.Drawing.LineFormat(OutlineDataController);
			}
			[param: AllowNull]
			set
			{
				SetOutlineData(value?.Data);
			}
		}

		/// <summary>
		/// A null fill is stored and returns early, so the members keep whatever fill they already
		/// have. A non-null fill is frozen first, because this one instance is then assigned to
		/// every nested group and shape. If onlyOverrideDefault is false, every direct shape's fill
		/// is replaced. If it is true, only shapes with AutomaticFillData are replaced.
		/// </summary>
		internal void SetFillData(FillData dataController, bool onlyOverrideDefault)
		{
			fillData = dataController;

			if (fillData == null)
				return;

			if (!fillData.IsFrozen())
				fillData.Freeze(null);

			// Nested groups get the same flag, so the rule applies at every depth.
			foreach (ExcelGroupShape iGroupShape in GroupShapes)
				iGroupShape.SetFillData(dataController, onlyOverrideDefault);

			foreach (ExcelShape iShape in Shapes)
				if (!onlyOverrideDefault || iShape.Fill.Data is AutomaticFillData)
					iShape.Fill.Data = dataController;
		}

		/// <summary>
		/// Unlike the fill, the outline always replaces the outline of every shape, at every
		/// nesting depth. A null outline leaves the members untouched.
		/// </summary>
		private void SetOutlineData(LineFormatData? dataController)
		{
			outlineData = dataController;

			if (outlineData == null)
				return;

			// The instance is shared by all members below, so it is frozen before it is handed
			// out.
			if (!outlineData.IsFrozen())
				outlineData.Freeze(null);

			foreach (ExcelGroupShape iGroupShape in GroupShapes)
				iGroupShape.SetOutlineData(dataController);

			foreach (ExcelShape iShape in Shapes)
				iShape.Outline.Data = dataController;
		}

		// ExcelDrawing.
		internal override IDrawingCollection CreateCollection(IDrawingContainer container)
		{
			// A group shape is always placed in the container's GroupShapes collection.
			return container.GroupShapes;
		}

		// ExcelDrawing.
		internal override ExcelDrawing Clone()
		{
			return new ExcelGroupShape(this);
		}

		// ExcelDrawing.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override String ExceptionMessagePrefix
		{
			get { return "Group "; }
		}

		// IThemeContainer.
		BaseColorScheme? IThemeContainer.GetColorScheme(ColorDataName colorName)
		{
			// Yields null when the group is in no collection, or when the worksheet, workbook or
			// default theme cannot be reached. No color scheme is then returned.
			var theme = GroupShapeCollection?.GetWorksheet()?.Parent?.Styles.GetDefaultTheme();
			return (theme != null) ? new ThemeColorScheme(theme.GetBaseColorScheme((int) ColorDataNameMapping.ToThemeColor(colorName)), null) : null;
		}

		// IThemeContainer.
		BaseColorScheme? IThemeContainer.GetColorScheme()
		{
			// The group defines no color scheme of its own.
			return null;
		}

		FillData GetFillThemeColor()
		{
			return fillData;
		}

		/// <summary>
		/// Theme color changes from the fill controller go through SetFillData with
		/// onlyOverrideDefault false, so they replace every member shape's fill.
		/// </summary>
		void SetFillThemeColor(FillData color)
		{
			SetFillData(color, false);
		}

		GemBox.DrawingML.LineFormatData GetOutlineThemeColor()
		{
			return outlineData;
		}

		/// <summary>
		/// Theme color changes from the outline controller are pushed to all members in the same
		/// way.
		/// </summary>
		void SetOutlineThemeColor(GemBox.DrawingML.LineFormatData color)
		{
			SetOutlineData(color);
		}
	}
}
