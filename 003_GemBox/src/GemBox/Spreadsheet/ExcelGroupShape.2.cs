/*
 * Models a group shape that owns child drawings. All children sit in one list, and six typed
 * collections read and write that list, so they share storage and order. The copy constructor
 * rebuilds those collections and copies each child into the collection for its type. It then
 * clones position, rotation, flips and fill. Fill and outline set on the group are stored in
 * fields and pushed down recursively to nested groups and directly contained shapes. The fill and
 * outline source objects reach that state through callbacks. Theme formats are resolved through
 * the parent collection's worksheet and its workbook styles.
 */
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Drawing;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Spreadsheet
{
	#region ExcelGroupShape

	/// <summary>
	/// Specifies a group shape.
	/// </summary>
	public sealed partial class ExcelGroupShape : ExcelDrawing, IDrawingContainer, IGroupDrawing, IThemeFormatProvider
	{
		/// <summary>
		/// Single backing list for every child kind, in insertion order; each typed collection
		/// created in the constructors wraps this same list.
		/// </summary>
		readonly List<ExcelDrawing> children;
		readonly DrawingFillSource fill;
		readonly DrawingOutlineSource outline;
		ExcelWorksheet worksheet;
		object tag;
		ExcelGroupShapeCollection parentCollection;
		/// <summary>
		/// Null means no group fill is assigned; SetFill then stores null and returns without
		/// changing children.
		/// </summary>
		FillData groupFillData;
		GemBox.DrawingML.LineFormatData groupOutlineData;

		/// <summary>
		/// Runs first from both internal constructors, so the children list and the fill and
		/// outline sources exist before any collection wraps them.
		/// </summary>
		ExcelGroupShape()
		{
			this.children = new List<ExcelDrawing>();
			// The source reads through GetFillData and writes through SetFillData, which calls
			// SetFill with the filter off, so a write through Fill overwrites every direct shape's
			// fill.
			this.fill = new DrawingFillSource(this, () => GetDefaultFills(), this.GetFillData, this.SetFillData, null);
			this.outline = new DrawingOutlineSource(this, () => GetDefaultOutlines(), this.GetOutlineData, this.SetOutlineData);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ExcelGroupShape"/> class.
		/// </summary>
		/// <param name="worksheet">The worksheet.</param>
		internal ExcelGroupShape(ExcelWorksheet worksheet)
			: this()
		{
			// The worksheet is required; a null one throws before any collection is built.
			EntityValidator.ThrowIfNull(worksheet, StringTable.Get(-84721141));

			this.worksheet = worksheet;

			// Each typed collection gets its own view over the shared children list, so adding a
			// picture here is visible in the same list a chart would use.
			this.Pictures = new ExcelPictureCollection(this, new DrawingChildCollection<ExcelPicture, ExcelDrawing>(this.children));
			this.Charts = new ExcelChartCollection(this, new DrawingChildCollection<ExcelChart, ExcelDrawing>(this.children));
			this.Shapes = new ExcelShapeCollection(this, new DrawingChildCollection<ExcelShape, ExcelDrawing>(this.children));
			this.GroupShapes = new ExcelGroupShapeCollection(this, new DrawingChildCollection<ExcelGroupShape, ExcelDrawing>(this.children));
			this.FormControls = new ExcelFormControlCollection(this, new DrawingChildCollection<ExcelFormControl, ExcelDrawing>(this.children));
			this.OtherDrawings = new ExcelOtherDrawingCollection(this, new DrawingChildCollection<ExcelOtherDrawing, ExcelDrawing>(this.children));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ExcelGroupShape"/> class.
		/// </summary>
		internal ExcelGroupShape(ExcelGroupShape existingShape)
			: this()
		{
			EntityValidator.ThrowIfNull(existingShape.Worksheet, StringTable.Get(-84595292));

			this.worksheet = existingShape.Worksheet;

			this.Pictures = new ExcelPictureCollection(this, new DrawingChildCollection<ExcelPicture, ExcelDrawing>(this.children));
			this.Charts = new ExcelChartCollection(this, new DrawingChildCollection<ExcelChart, ExcelDrawing>(this.children));
			this.Shapes = new ExcelShapeCollection(this, new DrawingChildCollection<ExcelShape, ExcelDrawing>(this.children));
			this.GroupShapes = new ExcelGroupShapeCollection(this, new DrawingChildCollection<ExcelGroupShape, ExcelDrawing>(this.children));
			this.FormControls = new ExcelFormControlCollection(this, new DrawingChildCollection<ExcelFormControl, ExcelDrawing>(this.children));
			this.OtherDrawings = new ExcelOtherDrawingCollection(this, new DrawingChildCollection<ExcelOtherDrawing, ExcelDrawing>(this.children));

			// Walks the source children in their stored order, so the copy keeps the relative
			// order across types; a child matching none of the six types is not copied.
			foreach (ExcelDrawing child in existingShape.children)
			{
				if (child is ExcelPicture pictureShape)
				{
					this.Pictures.AddCopy(pictureShape);
				}
				else if (child is ExcelChart chart)
				{
					this.Charts.AddCopy(chart);
				}
				else if (child is ExcelShape shape)
				{
					this.Shapes.AddCopy(shape);
				}
				else if (child is ExcelGroupShape groupShape)
				{
					this.GroupShapes.AddCopy(groupShape);
				}
				else if (child is ExcelFormControl formControl)
				{
					this.FormControls.AddCopy(formControl);
				}
				else if (child is ExcelOtherDrawing otherDrawing)
				{
					this.OtherDrawings.AddCopy(otherDrawing);
				}
			}

			// The position is cloned against this group's worksheet; a null position stays null.
			this.GroupPosition = existingShape.GroupPosition?.Clone(this.worksheet);
			this.Rotation = existingShape.Rotation;
			this.FlipHorizontal = existingShape.FlipHorizontal;
			this.FlipVertical = existingShape.FlipVertical;
			// The fill is cloned and applied with the filter on, so only copied shapes whose fill
			// is GroupFillData take the new data; a null fill leaves groupFillData null.
			this.SetFill(existingShape.Fill.Data?.Clone(), true);
		}

		ExcelWorksheet IDrawingContainer.GetWorksheet() => this.worksheet;

		#region Properties

		// \cond 0
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal object Tag { get => this.tag; set => this.tag = value; }
		// \endcond

		// \cond 0
		internal DrawingFillSource GetFill() => this.fill;
		// \endcond

		// \cond 0
		internal DrawingOutlineSource GetOutline() => this.outline;
		// \endcond

		// \cond 0
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal ExcelGroupShapeCollection ParentCollection { get => this.parentCollection; private set => this.parentCollection = value; }
		// \endcond

		// \cond 0
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override DrawingCollectionBase ParentCollectionCore { get => this.ParentCollection; set => this.ParentCollection = (ExcelGroupShapeCollection) value; }
		// \endcond

		// \cond 0
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal ExcelDrawingPosition GroupPosition { get; set; }
		// \endcond

		// \cond 0
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal ExcelDrawingPosition ChildPosition { get; set; }
		// \endcond

		/// <summary>
		/// Gets the collection of all pictures.
		/// </summary>
		public ExcelPictureCollection Pictures { get; private set; }

		/// <summary>
		/// Gets the collection of all charts.
		/// </summary>
		public ExcelChartCollection Charts { get; private set; }

		/// <summary>
		/// Gets the collection of all shapes.
		/// </summary>
		public ExcelShapeCollection Shapes { get; private set; }

		/// <summary>
		/// Gets the collection of group shapes.
		/// </summary>
		public ExcelGroupShapeCollection GroupShapes { get; private set; }

		/// <summary>
		/// Gets the collection of form controls.
		/// </summary>
		public ExcelFormControlCollection FormControls { get; private set; }

		internal ExcelOtherDrawingCollection OtherDrawings { get; private set; }

		ExcelOtherDrawingCollection IDrawingContainer.GetOtherDrawings() => this.OtherDrawings;

		/// <summary>
		/// Gets or sets the value indicating whether the xfrm@flipH attribute is specified for the group shape.
		/// </summary>
		/// <value>The default value is <c>false</c>.</value>
		public bool FlipHorizontal { get; set; }

		/// <summary>
		/// Gets or sets the value indicating whether the xfrm@flipV attribute is specified for the group shape.
		/// </summary>
		/// <value>The default value is <c>false</c>.</value>
		public bool FlipVertical { get; set; }

		/// <summary>
		/// Gets or sets the value indicating the rotation, in degrees, of the group shape.
		/// </summary>
		/// <value>The default value is <c>0</c>.</value>
		public double Rotation { get; set; }

		/// <summary>
		/// Yields the six collections in a fixed order: pictures, charts, shapes, group shapes,
		/// form controls, other drawings.
		/// </summary>
		internal IEnumerable<DrawingCollectionBase> GetCollections()
		{
			yield return this.Pictures;
			yield return this.Charts;
			yield return this.Shapes;
			yield return this.GroupShapes;
			yield return this.FormControls;
			yield return this.OtherDrawings;
		}

		/// <summary>
		/// Gets or sets fill formatting.
		/// </summary>
		public FillFormat Fill
		{
			get => FillFormat.FromSource((IFillSource) this.GetFill());
			// Assigning null passes null to SetFill, which clears the group fill but leaves
			// children's fills as they are.
			[param: AllowNull] set => this.SetFill(value?.Data, false);
		}

		/// <summary>
		/// Gets or sets the outline of the shape.
		/// </summary>
		public LineFormat Outline
		{
			get => new LineFormat(this.GetOutline());
			[param: AllowNull] set => this.SetOutline(value?.Data);
		}
		#endregion

		#region Fill and Outline

		/// <summary>
		/// Stores the fill, attaches it if detached, recurses into nested groups with the same
		/// arguments, then updates direct shapes. With onlyGroupFilledShapes true, a shape whose
		/// fill is GroupFillData is replaced, while a shape with its own solid fill is kept.
		/// Pictures, charts, form controls and other drawings are not touched.
		/// </summary>
		internal void SetFill(FillData fillData, bool onlyGroupFilledShapes)
		{
			this.groupFillData = fillData;

			if (this.groupFillData is null)
				return;

			if (!this.groupFillData.IsAttached())
			{
				this.groupFillData.Attach(null);
			}

			// Nested groups get the same instance and flag, so the change reaches groups at any
			// depth.
			foreach (var groupShape in this.GroupShapes)
				groupShape.SetFill(fillData, onlyGroupFilledShapes);

			foreach (var shape in this.Shapes)
			{
				if (!onlyGroupFilledShapes || shape.Fill.Data is GroupFillData)
				{
					// The same FillData instance is assigned to each selected shape; no copy is
					// made here.
					shape.Fill.Data = fillData;
				}
			}
		}

		/// <summary>
		/// Works like SetFill but without a filter: every direct shape and every shape in nested
		/// groups gets the outline, whatever it had before.
		/// </summary>
		void SetOutline(GemBox.DrawingML.LineFormatData outlineData)
		{
			this.groupOutlineData = outlineData;

			if (this.groupOutlineData is null)
				return;

			if (!this.groupOutlineData.IsAttached())
			{
				this.groupOutlineData.Attach(null);
			}

			foreach (var groupShape in this.GroupShapes)
				groupShape.SetOutline(outlineData);

			foreach (var shape in this.Shapes)
				shape.Outline.Data = outlineData;
		}
		#endregion

		#region Base Properties

		// \cond 0
		internal override DrawingCollectionBase GetCollection(IDrawingContainer drawing) => drawing.GroupShapes;
		// \endcond

		// \cond 0
		internal override ExcelDrawing Clone()
		{
			return new ExcelGroupShape(this);
		}
		// \endcond

		// \cond 0
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override string DrawingKind
		{
			get { return StringTable.Get(-84595321); }
		}
		// \endcond

		#endregion

		ThemeFormat IThemeFormatProvider.GetThemeFormat(ThemeFormatReference reference)
		{
			// Each null-conditional step yields null if the group is not in a collection, the
			// collection has no worksheet, or the worksheet has no workbook; a null scheme makes
			// the result null.
			ThemeFormatScheme scheme = this.ParentCollection?.GetWorksheet()?.Parent?.Styles.GetThemeFormatScheme();

			// The reference is converted to an index with ThemeFormatIndex.Get and then cast to
			// int to look up the scheme entry.
			return (scheme is object) ?
				new ResolvedThemeFormat(scheme.GetFormat((int) ThemeFormatIndex.Get(reference)), null) : null;
		}

		/// <summary>
		/// The group has no theme reference of its own, so the parameterless lookup always returns
		/// null.
		/// </summary>
		ThemeFormat IThemeFormatProvider.GetThemeFormat() => null;

		FillData GetFillData() => this.groupFillData;

		/// <summary>
		/// Writes coming through the fill source always pass false, unlike the copy constructor's
		/// filtered call.
		/// </summary>
		void SetFillData(FillData fillData) => this.SetFill(fillData, false);

		GemBox.DrawingML.LineFormatData GetOutlineData() => this.groupOutlineData;

		void SetOutlineData(GemBox.DrawingML.LineFormatData outlineData) => this.SetOutline(outlineData);
	}

	#endregion
}
