using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.Document.Drawing
{
	/// <summary>
	/// Represents a floating shape drawing element.
	/// </summary>
	// ยง20.4.2.6 cNvSpPr
	// https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.connectorshapedrawing.aspx
	// ยง20.1.2.2.8 prstGeom (Preset geometry)
	// http://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.presetgeometry.aspx
	// ยง17.3.3.7 wsp (Shape)
	// http://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.wordprocessing.shape.aspx
	public partial class Shape : DrawingElement, IFillable, IOutlineable
	{
		// ยง17.3.3.4 prstGeom
		// http://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.presetgeometry.aspx
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ShapeType shapeType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Brush fill;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Brush fallbackFill;

		// ยง20.1.2.2.35 ln (Outline)
		// http://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.outline.aspx
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Pen outline;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Pen fallbackOutline;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool fillEnabled;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool outlineEnabled;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ShapeStyleReference fillStyle;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ShapeStyleReference outlineStyle;

		/// <summary>
		/// Dictionary of all adjustments that are configured in this <see cref="Shape"/>.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IDictionary<string, double> adjustValues;

		/// <summary>
		/// Skips shape type verification and leaves AdjustValues null until SetAdjustValues is
		/// called.
		/// </summary>
		internal Shape(DocumentModel document)
			: base(document)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Shape"/> class.
		/// </summary>
		/// <param name="document">The owner document.</param>
		/// <param name="shapeType">The type of the shape.</param>
		/// <param name="layout">The layout of this drawing element.</param>
		public Shape(DocumentModel document, ShapeType shapeType, Layout layout)
			: base(document, layout)
		{
			// Verification rejects Custom, so this constructor throws for it.
			this.SetShapeType(shapeType);
			this.SetAdjustValues(new Dictionary<string, double>());
		}

		internal bool IsFillEnabled()
		{
			return this.fillEnabled;
		}

		internal void SetFillEnabled(bool value)
		{
			this.fillEnabled = value;
		}

		internal bool IsOutlineEnabled()
		{
			return this.outlineEnabled;
		}

		internal void SetOutlineEnabled(bool value)
		{
			this.outlineEnabled = value;
		}

		internal ShapeStyleReference GetFillStyle()
		{
			return this.fillStyle;
		}

		internal void SetFillStyle(ShapeStyleReference value)
		{
			this.fillStyle = value;
		}

		internal ShapeStyleReference GetOutlineStyle()
		{
			return this.outlineStyle;
		}

		internal void SetOutlineStyle(ShapeStyleReference value)
		{
			this.outlineStyle = value;
		}

		/// <summary>
		/// Gets the type of the shape.
		/// </summary>
		public ShapeType ShapeType
		{
			get { return this.shapeType; }
		}

		internal void SetShapeType(ShapeType value)
		{
			this.VerifyShapeType(value);
			this.shapeType = value;
		}

		/// <summary>
		/// Gets a collection of shape adjustment values which change the appearance of the shape. By modifying the values in this
		/// collection, a shape can be modified wherever the shape type statically defines guide values to control shape properties.
		/// </summary>
		public IDictionary<string, double> AdjustValues
		{
			get { return this.adjustValues; }
		}

		internal void SetAdjustValues(IDictionary<string, double> value)
		{
			this.adjustValues = value;
		}

		/// <summary>
		/// Gets the fill style.
		/// </summary>
		// Equivalent to DrawingML's same named element and attributes.
		public Brush Fill
		{
			get
			{
				if (this.fill == null)
					this.SetFill(new Brush(BrushPresets.Default));

				return this.fill;
			}
		}

		internal void SetFill(Brush value)
		{
			// A null value means explicitly no fill and is stored as an empty brush, unlike the
			// default brush that the Fill getter creates.
			var newValue = value ?? new Brush(BrushPresets.Empty);

			this.fill = newValue;
			this.fill.SetOwner(this);

			// An explicit fill replaces any style-referenced fallback.
			this.fallbackFill = null;
		}

		internal bool HasFill()
		{
			return this.fill != null;
		}

		internal Brush GetFillReference()
		{
			return this.fallbackFill;
		}

		/// <summary>
		/// The value must be non-null, because it is given this shape as owner.
		/// </summary>
		internal void SetFillReference(Brush value)
		{
			this.fallbackFill = value;
			value.SetOwner(this);
		}

		internal Brush GetEffectiveFill()
		{
			// Precedence is explicit fill, then style reference, then the Fill getter's default,
			// which is then stored as the explicit fill.
			return this.fill ?? this.fallbackFill ?? this.Fill;
		}

		/// <summary>
		/// Gets the outline style.
		/// </summary>
		// Equivalent to DrawingML's 'ln' element.
		public Pen Outline
		{
			get
			{
				if (this.outline == null)
					this.SetOutline(new Pen());

				return this.outline;
			}
		}

		internal void SetOutline(Pen value)
		{
			var newValue = value;
			// A null value means explicitly no outline: a zero-width pen with an empty brush,
			// unlike the default Pen from the Outline getter.
			if (newValue == null)
			{
				newValue = new Pen();
				newValue.Width = 0;
				newValue.SetBrush(new Brush(BrushPresets.Empty));
			}

			this.outline = newValue;
			this.outline.SetOwner(this);

			// An explicit outline replaces any style-referenced fallback.
			this.fallbackOutline = null;
		}

		internal bool HasOutline()
		{
			return this.outline != null;
		}

		internal Pen GetOutlineReference()
		{
			return this.fallbackOutline;
		}

		internal void SetOutlineReference(Pen value)
		{
			this.fallbackOutline = value;
			value.SetOwner(this);
		}

		internal Pen GetEffectiveOutline()
		{
			// Same precedence as GetEffectiveFill; the last step stores a default pen as the
			// explicit outline.
			return this.outline ?? this.fallbackOutline ?? this.Outline;
		}

		internal bool IsClosed()
		{
			return IsShapeTypeClosed(this.ShapeType);
		}

		/// <summary>
		/// Gets the fill color for the 'Fill' when no user-defined 'fill' element is specified.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected virtual Color DefaultFillColor
		{
			// Closed shapes get a default fill color; Line and Custom get none.
			get { return this.IsClosed() ? new Color(79, 129, 189) : Color.Empty; }
		}

		/// <summary>
		/// Gets the default outline width, when <see cref="Outline"/> is not specified (but isn't also explicitly empty).
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected virtual double DefaultOutlineWidth
		{
			get
			{
				// Custom gets 0. Closed shapes get 2 and open shapes 0.75. These become 1 and 0.5
				// only when both compatibility conditions hold.
				if (this.ShapeType == ShapeType.Custom)
					return 0;
				if (this.IsClosed())
				{
					if (this.Document.IsIe9PlusCompatibilityMode()
						&& this.Document.Settings.CompatibilityMode >= 15)
						return 1;

					return 2;
				}
				else
				{
					if (this.Document.IsIe9PlusCompatibilityMode()
						&& this.Document.Settings.CompatibilityMode >= 15)
						return 0.5;

					return 0.75;
				}
			}
		}

		/// <summary>
		/// Gets the outline color for the 'Outline' when no user-defined 'ln' element is specified.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected virtual Color DefaultOutlineColor
		{
			get
			{
				if (this.ShapeType == ShapeType.Custom)
					return Color.Empty;

				// Closed and open shapes use different default outline colors.
				return this.IsClosed() ? new Color(56, 93, 138) : new Color(74, 126, 187);
			}
		}

		/// <summary>
		/// Gets the element type.
		/// </summary>
		public override ElementType ElementType
		{
			get { return ElementType.Shape; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
		{
			// The doubled braces are format escapes that print literal braces.
			get { return string.Format(CultureInfo.InvariantCulture, "{0} {{ ShapeType = {1} }}", base.DebuggerDisplay, this.ShapeType); }
		}

		protected static bool IsShapeTypeClosed(ShapeType shapeType)
		{
			// Only Line and Custom are open; every other type counts as closed.
			return
				shapeType == ShapeType.Line ||
				shapeType == ShapeType.Custom
					? false : true;
		}

		protected virtual void VerifyShapeType(ShapeType value)
		{
			// Custom cannot be set through the public constructor; only SetShapeTypeUnchecked
			// allows it.
			if (value == ShapeType.Custom)
				throw new InvalidOperationException(Resources.CannotInstantiateCustomShape);
		}

		internal void SetShapeTypeUnchecked(ShapeType value)
		{
			// Skips VerifyShapeType, so Custom can be assigned here.
			this.shapeType = value;
		}

		internal override Element CreateCopy(DocumentModel document)
		{
			// Uses the internal constructor, so there is no type check and AdjustValues is null;
			// only the revision is copied here.
			return new Shape(document)
			{
				Revision = this.Revision?.Clone()
			};
		}

		internal override void Accept(IElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		/// <summary>
		/// Creates a new <see cref="Shape"/> that is a copy of the current instance.
		/// </summary>
		/// <param name="cloneDescendants">
		/// Specifies whether to clone this element's content which has <see cref="IContentElement"/> as ancestor, such as the content of its children and descendants.
		/// </param>
		/// <returns>A new <see cref="Shape"/> that is a copy of this instance.</returns>
		public new Shape Clone(bool cloneDescendants)
		{
			return (Shape) base.Clone(cloneDescendants);
		}

		void IFillable.SetFillProperty(Brush value)
		{
			this.SetFill(value);
		}

		Color IFillable.GetDefaultFillColor()
		{
			return this.DefaultFillColor;
		}

		void IOutlineable.SetOutlineProperty(Pen value)
		{
			this.SetOutline(value);
		}

		double IOutlineable.GetDefaultOutlineWidth()
		{
			return this.DefaultOutlineWidth;
		}

		Color IOutlineable.GetDefaultOutlineColor()
		{
			return this.DefaultOutlineColor;
		}
	}
}
