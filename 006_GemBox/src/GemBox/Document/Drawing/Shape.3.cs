using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
namespace GemBox.Document.Drawing
{
    /// <summary>
    /// Represents the drawing shape.
    /// </summary>
    public partial class Shape : DrawingElement, IBackground, IOutline
    {
        internal Shape(DocumentModel document) : base(document)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Shape" /> class with the document, shape type and layout.
        /// </summary>
        /// <param name="document">The <see cref="DocumentModel"/> instance.</param>
        /// <param name="shapeType">The type of a shape.</param>
        /// <param name="layout">The layout of the drawing element.</param>
        /// <exception cref="ArgumentNullException"><paramref name="layout"/> is a null reference.</exception>
        /// <remarks><see cref="InlineLayout" />, <see cref="FloatingLayout" /> and <see cref="ClippedLayout" /> are supported.</remarks>
        public Shape(DocumentModel document, ShapeType shapeType, Layout layout) : base(document, layout)
        {
            // The public constructor verifies the type, so Custom throws here; the internal
            // constructor and SetShapeType skip this check.
            SetShapeTypeInternal(shapeType);
            // Only this constructor creates the adjust values dictionary; the internal constructor
            // leaves it unset.
            SetAdjustValuesInternal(new Dictionary<string, double>());
        }

        internal bool IsDiagramDrawingShapeInternal() { return isDiagramDrawingShape; }
        internal void SetIsDiagramDrawingShapeInternal(bool value) { isDiagramDrawingShape = value; }

        internal bool IsGroupItemServiceShapeInternal() { return isGroupItemServiceShape; }
        internal void SetIsGroupItemServiceShapeInternal(bool value) { isGroupItemServiceShape = value; }

        internal ColorReference GetOutlineDefaultColorInternal() { return outlineDefaultColor; }
        internal void SetOutlineDefaultColorInternal(ColorReference value) { outlineDefaultColor = value; }

        internal ColorReference GetFillDefaultColorInternal() { return fillDefaultColor; }
        internal void SetFillDefaultColorInternal(ColorReference value) { fillDefaultColor = value; }

        /// <summary>
        /// Gets the type of shape.
        /// </summary>
        public ShapeType ShapeType
        {
            get { return shapeType; }
        }

        internal void SetShapeTypeInternal(ShapeType value)
        {
            VerifyShapeType(value);
            shapeType = value;
        }

        /// <summary>
        /// Gets the associated adjust values.
        /// </summary>
        public IDictionary<string, double> AdjustValues
        {
            get { return adjustValues; }
        }

        internal void SetAdjustValuesInternal(IDictionary<string, double> value) { adjustValues = value; }

        /// <summary>
        /// Gets the fill brush.
        /// </summary>
        public Brush Fill
        {
            get
            {
                // Reading before any fill is set creates a Default-color brush; setting null
                // stores an Empty-color brush instead.
                if (fillExpression == null)
                {
                    SetFillInternal(new Brush(ColorInfo.Default));
                }

                return fillExpression;
            }
        }

        internal void SetFillInternal(Brush value)
        {
            var brush = value ?? new Brush(ColorInfo.Empty);
            fillExpression = brush;
            fillExpression.SetOwner(this);
            // A new fill expression drops the resolved brush, so a resolved value computed from an
            // older expression is not used.
            fillResolved = null;
        }

        internal bool HasFillExpressionInternal()
        {
            return fillExpression != null;
        }

        internal Brush GetFillResolvedInternal()
        {
            return fillResolved;
        }

        internal void SetFillResolvedInternal(Brush value)
        {
            fillResolved = value;
            // The value must not be null, because it is given this shape as its owner.
            value.SetOwner(this);
        }

        internal Brush GetFillBrushInternal()
        {
            // An explicit expression wins over a resolved brush. When neither exists, reading Fill
            // creates and stores a default expression.
            return fillExpression ?? fillResolved ?? Fill;
        }

        /// <summary>
        /// Gets the out contour.
        /// </summary>
        public Pen Outline
        {
            get
            {
                if (outlineExpression == null)
                {
                    SetOutlineInternal(new Pen());
                }

                return outlineExpression;
            }
        }

        internal void SetOutlineInternal(Pen value)
        {
            var pen = value;
            if (pen == null)
            {
                // A null outline becomes a zero-width pen with an empty stroke, not the default
                // pen that the Outline getter creates.
                pen = new Pen { Width = 0 };
                pen.SetStrokeInternal(new Brush(ColorInfo.Empty));
            }
            outlineExpression = pen;
            outlineExpression.SetOwner(this);
            // Setting the outline expression drops the resolved pen, as with the fill.
            outlineResolved = null;
        }

        internal bool HasOutlineExpressionInternal()
        {
            return outlineExpression != null;
        }

        internal Pen GetOutlineResolvedInternal()
        {
            return outlineResolved;
        }

        internal void SetOutlineResolvedInternal(Pen value)
        {
            outlineResolved = value;
            value.SetOwner(this);
        }

        internal Pen GetOutlinePenInternal()
        {
            // The same precedence as the fill applies: expression, then resolved pen, then a newly
            // created default.
            return outlineExpression ?? outlineResolved ?? Outline;
        }

        internal bool IsShapeTypeClosed()
        {
            return IsShapeTypeClosed(ShapeType);
        }

        /// <summary>
        /// Gets the element type of current instance.
        /// </summary>
        public override ElementType ElementType
        {
            get { return ElementType.Shape; }
        }

        /// <summary>
        /// Gets the debugger display string.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        protected override string DebuggerDisplay
        {
            get { return string.Format(CultureInfo.InvariantCulture, @"{0}, Type={1}", base.DebuggerDisplay, ShapeType); }
        }

        /// <summary>
        /// Gets the default fill color.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected virtual Color DefaultFillColor
        {
            get
            {
                // Open shapes such as lines have no default fill.
                if (!IsShapeTypeClosed())
                    return Color.Empty;
                return new Color(79, 129, 189);
            }
        }

        /// <summary>
        /// Gets the default out contour width in points.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [SuppressMessage("Major Code Smell", "S3358:Ternary operators should not be nested", Justification = "To be more dense.")]
        protected virtual double DefaultOutlineWidth
        {
            get
            {
                // Custom shapes get no default outline. Closed shapes get 1pt and open shapes get
                // 0.5pt only when accurate OOXML import applies and the compatibility mode is 15
                // or higher; otherwise they get 2pt and 0.75pt.
                if (ShapeType == ShapeType.Custom)
                    return 0;
                if (IsShapeTypeClosed())
                    return Document.IsMicrosoftWordOoxmlImportAccurate() && Document.Settings.CompatibilityMode >= 15 ? 1 : 2;
                else
                    return Document.IsMicrosoftWordOoxmlImportAccurate() && Document.Settings.CompatibilityMode >= 15 ? 0.5 : 0.75;
            }
        }

        /// <summary>
        /// Gets the default out contour color.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected virtual Color DefaultOutlineColor
        {
            get
            {
                if (ShapeType == ShapeType.Custom)
                    return Color.Empty;
                if (IsShapeTypeClosed())
                    return new Color(56, 93, 138);
                else
                    return new Color(74, 126, 187);
            }
        }

        /// <summary>
        /// Gets the value indicating whether the shape type is closed.
        /// </summary>
        /// <param name="shapeType">The shape type.</param>
        protected static bool IsShapeTypeClosed(ShapeType shapeType)
        {
            // Only Line and Custom count as open; every other type is closed.
            return shapeType != ShapeType.Line && shapeType != ShapeType.Custom;
        }

        /// <summary>
        /// Verifies the shape type.
        /// </summary>
        /// <param name="value">The shape type.</param>
        /// <exception cref="InvalidOperationException">Shape type is <see cref="ShapeType.Custom" />.</exception>
        protected virtual void VerifyShapeType(ShapeType value)
        {
            // Custom is rejected on the verified path; SetShapeType assigns any type without
            // checking.
            if (value == ShapeType.Custom)
                throw new InvalidOperationException(value.ToString() + " type not supported.");
        }

        /// <summary>
        /// Sets <see cref="ShapeType" /> property without verification of the value.
        /// </summary>
        /// <param name="value">The shape type.</param>
        internal void SetShapeType(ShapeType value)
        {
            shapeType = value;
        }

        internal override Element CloneCore(DocumentModel cloneTo)
        {
            // Only an empty shape with a suffixed revision is created here; the document cloner
            // copies the remaining state.
            return new Shape(cloneTo) { Revision = Revision?.AddCloneSuffix() };
        }

        internal override void CloneInternal(Core.DocumentCloner documentCloner)
        {
            documentCloner.CloneInternal(this);
        }

        /// <summary>
        /// Creates a new <see cref="Shape"/> instance that is a copy of the current instance.
        /// </summary>
        /// <param name="cloneDescendants">Specifies whether to clone the shape items.</param>
        public new Shape Clone(bool cloneDescendants)
        {
            return (Shape)base.Clone(cloneDescendants);
        }

        void IBackground.SetBackgroundFillInternal(Brush value) { SetFillInternal(value); }
        Color IBackground.GetBackgroundFillDefaultColor() { return DefaultFillColor; }
        void IOutline.SetOutlineInternal(Pen value) { SetOutlineInternal(value); }
        double IOutline.GetOutlineDefaultWidth() { return DefaultOutlineWidth; }
        Color IOutline.GetOutlineDefaultColor() { return DefaultOutlineColor; }
    }
}
