using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Document.Drawing
{
	/// <summary>
	/// Represents a drawing that usually consists of single or multiple geometric shapes.
	/// </summary>
	public class Shape : DrawingElement, IFillOwner, IOutlineOwner
	{
		#region Constructors

		/// <summary>
		/// Leaves the adjustments, fill, outline and style unset, so AdjustValues is null on
		/// instances built only through this constructor.
		/// </summary>
		internal Shape(DocumentModel document)
			: base(document)
		{
			this.shapeType = ShapeType.Rectangle;
		}


		/// <summary>
		/// Initializes a new instance of the Shape class.
		/// </summary>
		/// <param name="document">Owning document</param>
		/// <param name="shapeType">Shape type</param>
		/// <param name="layout">The way the shape is laid relative to text.</param>
		public Shape(DocumentModel document, ShapeType shapeType, Layout layout)
			: base(document, layout)
		{
			this.shapeType = ShapeType.Rectangle;
			// This goes through the virtual VerifyShapeType, so Custom, or anything a derived type
			// rejects, throws before the adjustments and style are set.
			this.SetShapeType(shapeType);
			this.SetAdjustValues(new Dictionary<string, double>());
			this.SetStyle(CreateDefaultStyle(shapeType));
		}

		#endregion

		#region Properties

		/// <summary>
		/// These are the colours CreateDefaultStyle uses, and derived types may supply others.
		/// Accent1 and Accent3 return the same value here.
		/// </summary>
		private protected virtual Color ThemeColorAccent1() => new Color(0x4472C4);
		private protected virtual Color ThemeColorAccent2() => new Color(0x2F528F);
		private protected virtual Color ThemeColorAccent3() => new Color(0x4472C4);
		private protected virtual Color ThemeColorBlack() => new Color(0x000000);
		private protected virtual Color ThemeColorWhite() => new Color(0xFFFFFF);

		internal bool IsHidden() => isHidden;
		internal void SetHidden(bool value) => isHidden = value;
		internal bool IsLocked() => isLocked;
		internal void SetLocked(bool value) => isLocked = value;
		internal bool IsRotated() => isRotated;
		internal void SetRotated(bool value) => isRotated = value;
		internal ShapeEffectList GetEffects() => effects;
		internal void SetEffects(ShapeEffectList value) => effects = value;
		internal ShapeEffectList GetEffectsBackup() => effectsBackup;
		internal void SetEffectsBackup(ShapeEffectList value) => effectsBackup = value;
		internal ShapeStyle? GetStyle() => style;
		internal void SetStyle(ShapeStyle? value) => style = value;
		internal bool IsSelected() => isSelected;
		internal void SetSelected(bool value) => isSelected = value;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal ShapeExtensionList? Extensions { get => extensions; set => extensions = value; }

		/// <summary>
		/// Gets the shape type.
		/// </summary>
		/// <value>The type of the shape.</value>
		public ShapeType ShapeType
		{
			get { return shapeType; }
		}

		internal void SetShapeType(ShapeType value)
		{
			VerifyShapeType(value);
			shapeType = value;
		}

		/// <summary>
		/// Gets a mapping of shape adjustment names to their current values.
		/// </summary>
		public IDictionary<string, double> AdjustValues
		{
			get { return adjustValues; }
		}

		internal void SetAdjustValues(IDictionary<string, double> value) => adjustValues = value;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string? ShapeName { get => shapeName; set => shapeName = value; }

		/// <summary>
		/// Gets the shape fill.
		/// </summary>
		public Brush Fill
		{
			// Reading Fill creates and keeps a default brush when none is set. Even a read makes
			// HasFill true and changes the branch GetEffectiveFill takes.
			get
			{
				if (fill == null)
					SetFill(new Brush(BrushPresets.Default));

				return fill;
			}
		}

		/// <summary>
		/// Null becomes an empty-preset brush rather than staying null, so HasFill is true after
		/// any call. Setting also drops the backup, so an explicit fill always wins in
		/// GetEffectiveFill.
		/// </summary>
		internal void SetFill(Brush? value)
		{
			Brush newValue = value ?? new Brush(BrushPresets.Empty);
			fill = newValue;
			fill.SetProvider(this);
			fillBackup = null;
		}

		internal bool HasFill() => fill != null;
		internal Brush? GetFillBackup() => fillBackup;

		internal void SetFillBackup(Brush value)
		{
			fillBackup = value;
			value.SetProvider(this);
		}

		/// <summary>
		/// Resolution order is the explicit fill, then a solid fill built from the style (closed
		/// shapes only), then the backup, and last the Fill getter. That last step stores a new
		/// default brush, so this call can change the shape when nothing else is set.
		/// </summary>
		internal Brush GetEffectiveFill()
			=> fill ?? CreateSolidFillFromStyle() ?? fillBackup ?? this.Fill;

		internal Brush? CreateSolidFillFromStyle()
		{
			if (GetStyle() == null || !HasClosedShape())
				return null;

			var brush = new SolidColorBrush();
			brush.SetSolid(GetStyle().GetFillReference().GetColor());
			return brush;
		}

		/// <summary>
		/// Gets the shape outline.
		/// </summary>
		public Pen Outline
		{
			get
			{
				if (outline == null)
					SetOutline(new Pen());

				return outline;
			}
		}

		/// <summary>
		/// Null gives a zero-width pen with an empty fill, an explicit "no outline", and the backup
		/// is dropped as with the fill.
		/// </summary>
		internal void SetOutline(Pen? value)
		{
			Pen newValue = value ?? new Pen() { Width = 0, Fill = new Brush(BrushPresets.Empty) };
			outline = newValue;
			outline.SetProvider(this);
			outlineBackup = null;
		}

		internal bool HasOutline() => outline != null;
		internal Pen? GetOutlineBackup() => outlineBackup;

		internal void SetOutlineBackup(Pen value)
		{
			outlineBackup = value;
			value.SetProvider(this);
		}

		/// <summary>
		/// Same order as the fill, but a style outline applies to open shapes too, because
		/// CreateOutlineFromStyle does not check HasClosedShape.
		/// </summary>
		internal Pen GetEffectiveOutline()
			=> outline ?? CreateOutlineFromStyle() ?? outlineBackup ?? this.Outline;

		internal Pen? CreateOutlineFromStyle()
		{
			if (GetStyle() == null)
				return null;

			// A loaded backup width is kept under the style colour; without a backup the width
			// comes from DefaultOutlineWidth.
			var pen = new Pen() { Width = outlineBackup?.Width ?? DefaultOutlineWidth };
			pen.Fill.SetSolid(GetStyle().GetLineReference().GetColor());
			return pen;
		}

		internal bool HasClosedShape()
			=> IsShapeTypeClosed(this.ShapeType);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected virtual Color DefaultFillColor => GetStyle()?.GetFillReference().GetColor() ?? Color.Empty;

		/// <summary>
		/// A closed shape in a document that is 2010-compatible and below Word2013 mode gets 2,
		/// otherwise 1. Open shapes get 0.75 or 0.5 under the same test.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected virtual double DefaultOutlineWidth =>
			HasClosedShape()
				? (Document.IsCompatibilityFor2010() && Document.Settings.CompatibilityMode < CompatibilityMode.Word2013 ? 2 : 1)
				: (Document.IsCompatibilityFor2010() && Document.Settings.CompatibilityMode < CompatibilityMode.Word2013 ? 0.75 : 0.5);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected virtual Color DefaultOutlineColor => GetStyle()?.GetLineReference().GetColor() ?? Color.Empty;

		/// <summary> Gets <see cref="ElementType.Shape"/>. </summary>
		public override ElementType ElementType => ElementType.Shape;

		/// <summary>
		/// Pictures and text paths get no style, so their effective fill and outline never come
		/// from one. Closed shapes use fill index 1 and line index 2 with a white font. Open shapes
		/// use fill index 0 and line index 1 with a black font.
		/// </summary>
		private ShapeStyle? CreateDefaultStyle(ShapeType shapeType)
		{
			if (this is Picture)
				return null;

			if (shapeType == ShapeType.TextPath)
				return null;

			if (IsShapeTypeClosed(shapeType))
			{
				return new ShapeStyle(
					new ShapeStyleReference(1, ThemeColorAccent1()),
					new ShapeStyleReference(2, ThemeColorAccent2()),
					new ShapeStyleReference(0, ThemeColorAccent1()),
					new FontReference(ShapeStyleFontReference.Minor, ThemeColorWhite()));
			}
			else
			{
				return new ShapeStyle(
					new ShapeStyleReference(0, ThemeColorAccent1()),
					new ShapeStyleReference(1, ThemeColorAccent3()),
					new ShapeStyleReference(0, ThemeColorAccent1()),
					new FontReference(ShapeStyleFontReference.Minor, ThemeColorBlack()));
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
			=> string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, ShapeType={1}", base.DebuggerDisplay, this.ShapeType);

		#endregion

		#region Methods

		// Public Methods

		/// <summary>
		/// Creates a new Shape that is a copy of the current instance.
		/// </summary>
		/// <param name="cloneDescendants">
		/// Specifies whether to clone descendants in addition to cloning this element. If specified false, the method will clone the current element,
		/// but not its descendants.
		/// </param>
		/// <returns>A Shape that is a copy of this instance.</returns>
		public new Shape Clone(bool cloneDescendants)
		{
			return (Shape)base.Clone(cloneDescendants);
		}

		// Protected Methods

		/// <summary>
		/// Determines whether specified <see cref="ShapeType"/> is closed type.
		/// </summary>
		/// <param name="shapeType">The <see cref="ShapeType"/> to check.</param>
		/// <returns>
		/// <see langword="true"/> if <paramref name="shapeType"/> is closed, <see langword="false"/> otherwise.
		/// </returns>
		protected static bool IsShapeTypeClosed(ShapeType shapeType)
		{
			// Only these three types are open. Every other value, including ones not listed,
			// counts as closed.
			switch (shapeType)
			{
				case ShapeType.Line:
				case ShapeType.PolyLineInk:
				case ShapeType.PolyLineInk2:
					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// Determines whether specified <see cref="ShapeType"/> is supported for shape.
		/// </summary>
		/// <param name="value">The <see cref="ShapeType"/> to validate.</param>
		/// <exception cref="InvalidOperationException"><paramref name="value"/> is <see cref="ShapeType.Custom"/>.</exception>
		protected virtual void VerifyShapeType(ShapeType value)
		{
			if (value == ShapeType.Custom)
				throw new InvalidOperationException("Unsupported shape type for 'Shape'.");
		}

		#endregion

		#region Fields
		private ShapeType shapeType;
		private Brush fill;
		private Brush? fillBackup;
		private Pen outline;
		private Pen? outlineBackup;
		private bool isHidden;
		private bool isLocked;
		private bool isRotated;
		private ShapeEffectList effects;
		private ShapeEffectList effectsBackup;
		private ShapeStyle? style;
		private bool isSelected;
		private ShapeExtensionList? extensions;
		private IDictionary<string, double> adjustValues;
		private string? shapeName;
		#endregion

		// internal members: -----------------------------------------------------------------

		#region Methods

		internal void SetShapeTypeRaw(ShapeType value) => shapeType = value;

		/// <summary>
		/// This method itself copies only the revision, style, extensions and effects. The shape
		/// type stays Rectangle, and fill, outline and adjustments are not set here.
		/// </summary>
		internal override Element CloneForDocument(DocumentModel document)
		{
			Shape clone = new Shape(document) { Revision = this.Revision?.Clone() };
			clone.SetStyle(GetStyle()?.Clone());
			clone.Extensions = this.Extensions?.Clone();
			clone.SetEffects(GetEffects()?.Clone());
			clone.SetEffectsBackup(GetEffectsBackup()?.Clone());
			return clone;
		}

		internal override void AcceptVisitor(ElementVisitor visitor)
		{
			visitor.VisitShape(this);
		}

		/// <summary>
		/// Padding is half the outline width, for example a 2-point pen gives 1. Reading Outline
		/// creates a default pen if none is set.
		/// </summary>
		internal override Padding GetPadding()
		{
			// Outline width
			return new Padding(Outline.Width / 2.0);
		}

		#endregion

		#region Explicit Interface Implementation

		Brush IFillOwner.GetFill()
		{
			return Fill;
		}

		void IFillOwner.SetFill(Brush value)
		{
			SetFill(value);
		}

		Color IFillOwner.GetDefaultFillColor()
		{
			return DefaultFillColor;
		}

		void IOutlineOwner.SetOutline(Pen value)
		{
			SetOutline(value);
		}

		double IOutlineOwner.GetDefaultOutlineWidth()
		{
			return DefaultOutlineWidth;
		}

		Color IOutlineOwner.GetDefaultOutlineColor()
		{
			return DefaultOutlineColor;
		}
		#endregion
	}
}
