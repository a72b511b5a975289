namespace GemBox.Document.Drawing
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Globalization;

	/// <summary>
	/// Represents an object drawing of built-in shape type which can be sized and formatted.
	/// </summary>
	public class Shape : DrawingElement, IFillStyle, IPenStyle
	{
		#region Constructors

		/// <summary>
		/// This constructor sets neither adjust values nor a style; DuplicateElement supplies the
		/// style.
		/// </summary>
		internal Shape(DocumentModel document)
			: base(document)
		{
			this.shapeType = Drawing.ShapeType.Rectangle;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Shape"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="shapeType">The type of the shape.</param>
		/// <param name="layout">The layout of the shape.</param>
		/// <exception cref="InvalidOperationException">
		/// <paramref name="shapeType"/> is <see cref="Drawing.ShapeType.Custom"/>.
		/// </exception>
		public Shape(DocumentModel document, ShapeType shapeType, Layout layout)
			: base(document, layout)
		{
			// SetShapeType calls the virtual VerifyShapeType, so Custom throws from this
			// constructor. Adjust values start empty.
			this.shapeType = Drawing.ShapeType.Rectangle;
			this.SetShapeType(shapeType);
			this.SetAdjustValues(new Dictionary<string, double>());
			// The virtual default colour methods run here, before any derived constructor body has
			// executed.
			this.SetStyle(this.GetDefaultThemeStyle(shapeType));
		}

		#endregion

		#region Default colors

		/// <summary>
		/// These are read when the default theme style is built, so overriding them changes the
		/// colours of new shapes.
		/// </summary>
		private protected virtual Color DefaultAccentColor()
		{
			return new Color(0x4472C4);
		}

		private protected virtual Color DefaultDarkAccentColor()
		{
			return new Color(0x2F528F);
		}

		private protected virtual Color DefaultLineColor()
		{
			return new Color(0x4472C4);
		}

		private protected virtual Color DefaultDarkColor()
		{
			return new Color(0x000000);
		}

		private protected virtual Color DefaultLightColor()
		{
			return new Color(0xFFFFFF);
		}

		#endregion

		#region Methods

		internal bool IsHidden()
		{
			return this.isHidden;
		}

		internal void SetHidden(bool value)
		{
			this.isHidden = value;
		}

		internal bool IsFlipped()
		{
			return this.isFlipped;
		}

		internal void SetFlipped(bool value)
		{
			this.isFlipped = value;
		}

		internal bool IsLocked()
		{
			return this.isLocked;
		}

		internal void SetLocked(bool value)
		{
			this.isLocked = value;
		}

		internal ArrowCap GetEffects()
		{
			return this.effects;
		}

		internal void SetEffects(ArrowCap value)
		{
			this.effects = value;
		}

		internal ArrowCap GetLineStyle()
		{
			return this.lineStyle;
		}

		internal void SetLineStyle(ArrowCap value)
		{
			this.lineStyle = value;
		}

		internal ColorSnapshot GetStyle()
		{
			return this.style;
		}

		internal void SetStyle(ColorSnapshot value)
		{
			this.style = value;
		}

		internal bool IsAutoFit()
		{
			return this.isAutoFit;
		}

		internal void SetAutoFit(bool value)
		{
			this.isAutoFit = value;
		}

		/// <summary>
		/// Creates a deep copy of this instance.
		/// </summary>
		/// <param name="cloneDescendants">Indicates whether the element descendants should also be cloned.</param>
		/// <exception cref="InvalidOperationException">
		/// The specified element type was not cloned, because it is not supported for this feature.
		/// </exception>
		public new Shape Clone(bool cloneDescendants)
		{
			return (Shape) base.Clone(cloneDescendants);
		}

		internal override Element DuplicateElement(DocumentModel document)
		{
			var clone = new Shape(document);
			clone.SetInlineProperties(this.GetInlineProperties()?.CloneInternal());
			// Each reference member is cloned, so the copy shares none of them with the original.
			// Members that are null stay null.
			clone.SetStyle(this.GetStyle()?.Clone());
			clone.PreservedBody = this.PreservedBody?.Clone();
			clone.SetEffects(this.GetEffects()?.Clone());
			clone.SetLineStyle(this.GetLineStyle()?.Clone());
			return clone;
		}

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		internal override Padding GetPadding()
		{
			// Reading Outline creates a pen if there is none. A 2 pt outline gives 1 pt of padding
			// on every side.
			return new Padding(this.Outline.Width / 2);
		}

		Brush IFillStyle.GetBrush()
		{
			return this.Fill;
		}

		void IFillStyle.SetBrush(Brush value)
		{
			this.SetFill(value);
		}

		Color IFillStyle.GetDefaultColor()
		{
			return this.DefaultFillColor;
		}

		void IPenStyle.ApplyPen(Pen value)
		{
			this.SetOutline(value);
		}

		double IPenStyle.GetWidth()
		{
			return this.DefaultOutlineWidth;
		}

		Color IPenStyle.GetDefaultColor()
		{
			return this.DefaultOutlineColor;
		}

		internal Brush CreateThemeFill()
		{
			// Open shapes get no theme fill, and a missing style gives null for both the theme
			// fill and the theme outline.
			if (this.GetStyle() == null || !this.IsClosedShape())
				return null;

			var themeFill = new SolidColorBrush();
			themeFill.SetSolid(this.GetStyle().GetFirstComponent().GetColor());

			return themeFill;
		}

		internal Pen CreateThemeOutline()
		{
			if (this.GetStyle() == null)
				return null;

			var themeOutline = new Pen
			{
				Width = DefaultOutlineWidth
			};
			// The colour comes from the second style component, and the width comes from
			// DefaultOutlineWidth.
			themeOutline.Fill.SetSolid(this.GetStyle().GetSecondComponent().GetColor());

			return themeOutline;
		}

		internal bool IsClosedShape()
		{
			return Shape.IsShapeTypeClosed(this.ShapeType);
		}

		/// <summary>
		/// Returns true if the shape type allows filling the background.
		/// </summary>
		protected static bool IsShapeTypeClosed(ShapeType shapeType)
		{
			// Only these three types count as open; every other type, Custom included, is treated
			// as closed.
			switch (shapeType)
			{
				case Drawing.ShapeType.Line:
				case Drawing.ShapeType.Leader:
				case Drawing.ShapeType.BracePair:
					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// Verifies that the specified shape type can be used by this shape.
		/// </summary>
		protected virtual void VerifyShapeType(ShapeType value)
		{
			if (value == Drawing.ShapeType.Custom)
				throw new InvalidOperationException(ResourceStrings.GetString(-1865334600));
		}

		internal void SetShapeTypeUnchecked(ShapeType value)
		{
			this.shapeType = value;
		}

		/// <summary>
		/// Pictures and text paths get no theme style. Closed shapes use indexes 1, 2 and 0 with a
		/// light minor-font colour. Open shapes use 0, 1 and 0 with the line colour and a dark font
		/// colour.
		/// </summary>
		private ColorSnapshot GetDefaultThemeStyle(ShapeType shapeType)
		{
			if (this is Picture)
				return null;

			if (shapeType == Drawing.ShapeType.TextPath)
				return null;

			if (Shape.IsShapeTypeClosed(shapeType))
			{
				return new ColorSnapshot(
					new ColoredIndex(1, this.DefaultAccentColor()),
					new ColoredIndex(2, this.DefaultDarkAccentColor()),
					new ColoredIndex(0, this.DefaultAccentColor()),
					new ShapeFontStyle(ShapeStyleFontReference.Minor, (Color?) this.DefaultLightColor())
				);
			}
			else
			{
				return new ColorSnapshot(
					new ColoredIndex(0, this.DefaultAccentColor()),
					new ColoredIndex(1, this.DefaultLineColor()),
					new ColoredIndex(0, this.DefaultAccentColor()),
					new ShapeFontStyle(ShapeStyleFontReference.Minor, (Color?) this.DefaultDarkColor())
				);
			}
		}

		#endregion

		#region Properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal CustomGeometry PreservedBody
		{
			get
			{
				return this.preservedBody;
			}

			set
			{
				this.preservedBody = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string PreservedName
		{
			get
			{
				return this.preservedName;
			}

			set
			{
				this.preservedName = value;
			}
		}

		/// <summary>
		/// The type of this element.
		/// </summary>
		public override ElementType ElementType => ElementType.Shape;

		/// <summary>
		/// Gets the shape type.
		/// </summary>
		public ShapeType ShapeType => this.shapeType;

		internal void SetShapeType(ShapeType value)
		{
			this.VerifyShapeType(value);
			this.shapeType = value;
		}

		/// <summary>
		/// Gets a dictionary of adjust values that specify the adjustments to be made to the shape's geometry.
		/// </summary>
		public IDictionary<string, double> AdjustValues => this.adjustValues;

		internal void SetAdjustValues(IDictionary<string, double> value)
		{
			this.adjustValues = value;
		}

		/// <summary>
		/// Gets the brush used for filling the shape interior.
		/// </summary>
		public Brush Fill
		{
			get
			{
				if (this.fill == null)
					this.SetFill(new Brush(BrushKind.Default));

				return this.fill;
			}
		}

		internal void SetFill(Brush value)
		{
			var brush = value ?? new Brush(BrushKind.Empty);
			this.fill = brush;
			this.fill.SetParent(this);
		}

		/// <summary>
		/// Gets the shape's outline.
		/// </summary>
		public Pen Outline
		{
			get
			{
				// A default pen is created on first read.
				if (this.outline == null)
					this.SetOutline(new Pen());

				return this.outline;
			}
		}

		internal void SetOutline(Pen value)
		{
			// A null outline is stored as a zero-width pen with an Empty fill, so Outline never
			// returns null and the padding becomes zero.
			var pen = value ?? new Pen
			{
				Width = 0,
				Fill = new Brush(BrushKind.Empty),
			};
			this.outline = pen;
			this.outline.SetLineStyle(this);
		}

		/// <summary>
		/// Gets a default fill color of the shape.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected virtual Color DefaultFillColor => this.GetStyle()?.GetFirstComponent().GetColor() ?? Color.Empty;

		/// <summary>
		/// Gets a default outline width of the shape.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected virtual double DefaultOutlineWidth
		{
			get
			{
				if (this.IsClosedShape())
				{
					// A CompatibilityMode below 15 gives the wider defaults: 2 rather than 1 for
					// closed shapes, and 0.75 rather than 0.5 for open ones. A document without
					// settings gets the narrower widths.
					if (this.Document.HasSettings() && this.Document.Settings.CompatibilityMode < 15)
						return 2;
					else
						return 1;
				}
				else
				{
					if (this.Document.HasSettings() && this.Document.Settings.CompatibilityMode < 15)
						return 0.75;
					else
						return 0.5;
				}
			}
		}

		/// <summary>
		/// Gets a default outline color of the shape.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected virtual Color DefaultOutlineColor => this.GetStyle()?.GetSecondComponent().GetColor() ?? Color.Empty;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay => string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865252078), base.DebuggerDisplay, this.ShapeType);

		#endregion

		#region Fields

		private ShapeType shapeType;
		private Brush fill;
		private Pen outline;
		private bool isHidden;
		private bool isFlipped;
		private bool isLocked;
		private ArrowCap effects;
		private ArrowCap lineStyle;
		private ColorSnapshot style;
		private bool isAutoFit;
		private CustomGeometry preservedBody;
		private IDictionary<string, double> adjustValues;
		private string preservedName;

		#endregion
	}
}
