/*
 * Places a form definition on a page as a shape element and can expose that definition's content
 * as an editable child group. GetChildGroup builds the group lazily from the definition and
 * reloads it when the widget count, the annotation-group flag or the resolved graphics state
 * object has changed. After MarkChildGroupDirty, the group holds pending edits: every property
 * setter copies its value into the group, and GetDefinition writes the group back into a new
 * FormField before returning it. Bounds, saving, cloning and conversion to a plain ElementGroup
 * all read the definition through that path, so pending edits are included.
 */
using System.Collections.Generic;

sealed class FormInstance : ShapeElement, IFormHost, FallbackBrush
{
    /// <summary>
    /// The content this element draws. A FormField supplies its own bounding box, matrix and widget
    /// info; for any other ContentObject2, bounds come from the child group and the widget info is
    /// zero.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ContentObject2 definition;
    /// <summary>
    /// Editable copy of the definition's content. It stays null until the first GetChildGroup call.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ChildGroup childGroup;
    /// <summary>
    /// True while the child group holds edits not yet written back. In that state GetDefinition
    /// rebuilds the definition and GetChildGroup returns the group without checking whether it is
    /// stale.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool childGroupDirty;
    /// <summary>
    /// Widget count, resolved state and annotation-group flag last taken from the definition.
    /// IsChildGroupCurrent compares these with fresh values to decide whether the child group must
    /// reload.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int widgetCount;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ColorSpace3 cachedState;
    /// <summary>
    /// Besides the staleness check, this flag selects whether GetChildState strips blend mode, soft
    /// mask and alpha from the state handed to children.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool hasAnnotationGroup;
    /// <summary>
    /// The definition is stored as given; unlike the Geometry2 setter and CreateChild, no
    /// ResolveChild call is made here.
    /// </summary>
    internal FormInstance(ContentElementCollection a, ColorSpace3 b, ContentObject2 c) : base(a, b)
    {
        definition = c;
    }

    public override PageElementKind GetElementKind()
        => PageElementKind.Form;

    /// <summary>
    /// For a FormField, the quad starts at the bottom-left corner of its box and runs
    /// counter-clockwise. For example, left 0, bottom 0, right 100, top 50 gives (0,0), (100,0),
    /// (100,50), (0,50). The quad is then mapped by the form matrix with this element's Transform
    /// prepended. For any other definition, the child group's bounds are used only while it holds
    /// pending edits; otherwise the default Bounds4 is returned.
    /// </summary>
    public override Bounds4 GetBounds()
    {
        FormField a;
        if (definition is FormField b)
        {
            a = b;
        }
        else
        {
            if (childGroupDirty == false)
                return default;
            else
                return childGroup.GetBounds();
        }
        BoundingBox3 c = a.GetBoundingBox();
        double d = c.Left();
        double e = c.Bottom();
        double f = c.Right();
        double g = c.Top();
        Bounds4 h = new Bounds4(
          new Point4(d, e),
          new Point4(f, e),
          new Point4(f, g),
          new Point4(d, g));
        AffineTransform2 i = a.GetMatrix();
        i.PrependMatrix(Transform);
        i.TransformQuad(ref h);
        return h;
    }

    internal override ColorUsage GetRenderer()
        => ColorUsage.All;

    internal override void ApplyProperties(ColorSpace3 a)
    {
        // Every setter here follows one pattern. The value is stored on this element first, then
        // copied to the child group only while it holds pending edits, so the edited content stays
        // in step. Otherwise the group is left alone, and GetChildGroup reloads it when the
        // resolved state no longer matches cachedState.
        base.ApplyProperties(a);
        if (childGroupDirty)
            childGroup.ApplyProperties(a);
    }

    internal override void Clip(egq a)
    {
        base.Clip(a);
        if (childGroupDirty)
            childGroup.Clip(a);
    }

    /// <summary>
    /// Getters only delegate to the base element; the child group's value is never read.
    /// </summary>
    internal override bool IsVisible()
        => base.IsVisible();

    internal override void IsVisible(bool a)
    {
        base.IsVisible(a);
        if (childGroupDirty)
            childGroup.IsVisible(a);
    }

    internal override ColorSpecification2 Stroke()
        => base.Stroke();

    internal override void Stroke(ColorSpecification2 a)
    {
        base.Stroke(a);
        if (childGroupDirty)
            childGroup.Stroke(a);
    }

    internal override double StrokeWidth()
        => base.StrokeWidth();

    internal override void StrokeWidth(double a)
    {
        base.StrokeWidth(a);
        if (childGroupDirty)
            childGroup.StrokeWidth(a);
    }

    internal override FillMode Fill()
        => base.Fill();

    internal override void Fill(FillMode a)
    {
        base.Fill(a);
        if (childGroupDirty)
            childGroup.Fill(a);
    }

    internal override void Effect(ghy a)
    {
        base.Effect(a);
        if (childGroupDirty)
            childGroup.Effect(a);
    }

    internal override bool IsHitTestable()
        => base.IsHitTestable();

    internal override void IsHitTestable(bool a)
    {
        base.IsHitTestable(a);
        if (childGroupDirty)
            childGroup.IsHitTestable(a);
    }

    internal override ColorSpecification2 Background()
        => base.Background();

    internal override void Background(ColorSpecification2 a)
    {
        base.Background(a);
        if (childGroupDirty)
            childGroup.Background(a);
    }

    internal override double X()
        => base.X();

    internal override void X(double a)
    {
        base.X(a);
        if (childGroupDirty)
            childGroup.X(a);
    }

    internal override double Y()
        => base.Y();

    internal override void Y(double a)
    {
        base.Y(a);
        if (childGroupDirty)
            childGroup.Y(a);
    }

    internal override LineCap2 Geometry()
        => base.Geometry();

    internal override void Geometry(LineCap2 a)
    {
        base.Geometry(a);
        if (childGroupDirty)
            childGroup.Geometry(a);
    }

    internal override BlendKind Animation()
        => base.Animation();

    internal override void Animation(BlendKind a)
    {
        base.Animation(a);
        if (childGroupDirty)
            childGroup.Animation(a);
    }

    internal override double Rotation()
        => base.Rotation();

    internal override void Rotation(double a)
    {
        base.Rotation(a);
        if (childGroupDirty)
            childGroup.Rotation(a);
    }

    internal override CellValue Cursor()
        => base.Cursor();

    internal override void Cursor(CellValue a)
    {
        base.Cursor(a);
        if (childGroupDirty)
            childGroup.Cursor(a);
    }

    internal override bool IsFocusable()
        => base.IsFocusable();

    internal override void IsFocusable(bool a)
    {
        base.IsFocusable(a);
        if (childGroupDirty)
            childGroup.IsFocusable(a);
    }

    internal override void Resources(ConfigHost a)
    {
        base.Resources(a);
        if (childGroupDirty)
            childGroup.Resources(a);
    }

    internal override bool IsSelected()
        => base.IsSelected();

    internal override void IsSelected(bool a)
    {
        base.IsSelected(a);
        if (childGroupDirty)
            childGroup.IsSelected(a);
    }

    internal override bool IsLocked()
        => base.IsLocked();

    internal override void IsLocked(bool a)
    {
        base.IsLocked(a);
        if (childGroupDirty)
            childGroup.IsLocked(a);
    }

    internal override void SetFont(FontBase a, double b)
    {
        base.SetFont(a, b);
        if (childGroupDirty)
            childGroup.SetFont(a, b);
    }

    internal override double Scale()
        => base.Scale();

    internal override void Scale(double a)
    {
        base.Scale(a);
        if (childGroupDirty)
            childGroup.Scale(a);
    }

    internal override double Skew()
        => base.Skew();

    internal override void Skew(double a)
    {
        base.Skew(a);
        if (childGroupDirty)
            childGroup.Skew(a);
    }

    internal override double Opacity()
        => base.Opacity();

    internal override void Opacity(double a)
    {
        base.Opacity(a);
        if (childGroupDirty)
            childGroup.Opacity(a);
    }

    internal override double Width()
        => base.Width();

    internal override void Width(double a)
    {
        base.Width(a);
        if (childGroupDirty)
            childGroup.Width(a);
    }

    internal override double Height()
        => base.Height();

    internal override void Height(double a)
    {
        base.Height(a);
        if (childGroupDirty)
            childGroup.Height(a);
    }

    internal override bool IsSnapped()
        => base.IsSnapped();

    internal override void IsSnapped(bool a)
    {
        base.IsSnapped(a);
        if (childGroupDirty)
            childGroup.IsSnapped(a);
    }

    internal override bool IsPickable()
        => base.IsPickable();

    internal override void IsPickable(bool a)
    {
        base.IsPickable(a);
        if (childGroupDirty)
            childGroup.IsPickable(a);
    }

    internal override FillMode Outline()
        => base.Outline();

    internal override void Outline(FillMode a)
    {
        base.Outline(a);
        if (childGroupDirty)
            childGroup.Outline(a);
    }

    internal override void Shadow(hvc a)
    {
        base.Shadow(a);
        if (childGroupDirty)
            childGroup.Shadow(a);
    }

    internal override ColorIntentValue Alignment()
        => base.Alignment();

    internal override void Alignment(ColorIntentValue a)
    {
        base.Alignment(a);
        if (childGroupDirty)
            childGroup.Alignment(a);
    }

    internal override PdfValue Position()
        => base.Position();

    internal override void Position(PdfValue a)
    {
        base.Position(a);
        if (childGroupDirty)
            childGroup.Position(a);
    }

    internal override PdfValue Size()
        => base.Size();

    internal override void Size(PdfValue a)
    {
        base.Size(a);
        if (childGroupDirty)
            childGroup.Size(a);
    }

    internal override bool IsEnabled()
        => base.IsEnabled();

    internal override void IsEnabled(bool a)
    {
        base.IsEnabled(a);
        if (childGroupDirty)
            childGroup.IsEnabled(a);
    }

    internal override BinarySequence Padding()
        => base.Padding();

    internal override void Padding(BinarySequence a)
    {
        base.Padding(a);
        if (childGroupDirty)
            childGroup.Padding(a);
    }

    internal override void Tooltip(ExtendedGraphicsState a)
    {
        base.Tooltip(a);
        if (childGroupDirty)
            childGroup.Tooltip(a);
    }

    internal override bool IsHoverable()
        => base.IsHoverable();

    internal override void IsHoverable(bool a)
    {
        base.IsHoverable(a);
        if (childGroupDirty)
            childGroup.IsHoverable(a);
    }

    internal override bool IsDraggable()
        => base.IsDraggable();

    internal override void IsDraggable(bool a)
    {
        base.IsDraggable(a);
        if (childGroupDirty)
            childGroup.IsDraggable(a);
    }

    internal override int ZIndex()
        => base.ZIndex();

    internal override void ZIndex(int a)
    {
        base.ZIndex(a);
        if (childGroupDirty)
            childGroup.ZIndex(a);
    }

    internal override PdfValue Offset()
        => base.Offset();

    internal override void Offset(PdfValue a)
    {
        base.Offset(a);
        if (childGroupDirty)
            childGroup.Offset(a);
    }

    internal override PdfValue Anchor()
        => base.Anchor();

    internal override void Anchor(PdfValue a)
    {
        base.Anchor(a);
        if (childGroupDirty)
            childGroup.Anchor(a);
    }

    internal override PdfValue Pivot()
        => base.Pivot();

    internal override void Pivot(PdfValue a)
    {
        base.Pivot(a);
        if (childGroupDirty)
            childGroup.Pivot(a);
    }

    internal override PdfValue Origin()
        => base.Origin();

    internal override void Origin(PdfValue a)
    {
        base.Origin(a);
        if (childGroupDirty)
            childGroup.Origin(a);
    }

    internal override Point4? ClipRegion()
        => base.ClipRegion();

    internal override void ClipRegion(Point4? a)
    {
        base.ClipRegion(a);
        if (childGroupDirty)
            childGroup.ClipRegion(a);
    }

    internal override double Radius()
        => base.Radius();

    internal override void Radius(double a)
    {
        base.Radius(a);
        if (childGroupDirty)
            childGroup.Radius(a);
    }

    internal override double Depth()
        => base.Depth();

    internal override void Depth(double a)
    {
        base.Depth(a);
        if (childGroupDirty)
            childGroup.Depth(a);
    }

    /// <summary>
    /// Writes the edited child group back into a fresh FormField. An existing FormField is copied
    /// through FromPage(null). Any other definition is replaced by a new FormField whose box is the
    /// child group's bounding box.
    /// </summary>
    private void RebuildDefinition()
    {
        childGroup.SetActive(false);
        childGroupDirty = false;
        FormField? a;
        if (definition is FormField b)
        {
            a = b.FromPage(null);
        }
        else
        {
            a = new FormField(Host.Document, (BoundingBox3) childGroup.GetBounds().GetBox());
        }
        hasAnnotationGroup = a.HasAnnotationGroup();
        cachedState = GraphicsStateExtensions.ResolveState(this, ref Properties);
        a.SetWidgets(childGroup.Children(), GetChildState());
        definition = a;
        // The count is read after SetWidgets, so it reflects the children just written. Together
        // with cachedState and hasAnnotationGroup, it lets the next GetChildGroup call treat the
        // group as current while the resolved state object stays the same.
        widgetCount = a.GetWidgetCount();
    }

    /// <summary>
    /// Called after a new definition is assigned. It refreshes the cached count, flag and state
    /// from that definition and invalidates the child group so it reloads. Clearing the flag drops
    /// any pending edits.
    /// </summary>
    private void ResetChildGroup()
    {
        childGroupDirty = false;
        GetDefinitionInfo(out widgetCount, out hasAnnotationGroup);
        cachedState = GraphicsStateExtensions.ResolveState(this, ref Properties);
        childGroup.Invalidate(true);
    }

    /// <summary>
    /// Reading the definition through this method rather than the field folds in pending child
    /// group edits first.
    /// </summary>
    internal ContentObject2 GetDefinition()
    {
        if (childGroupDirty)
            RebuildDefinition();
        return definition;
    }
    public FormField? Geometry2
    {
        // Returns null when the definition is not a FormField.
        get => GetDefinition() as FormField;
        [param: System.Diagnostics.CodeAnalysis.DisallowNull]
        set
        {
            // Assigning the current definition does nothing unless edits are pending. In that case
            // the assignment discards them by resetting the child group to the definition.
            if (definition != value || childGroupDirty)
            {
                // Null is rejected even though the property type is nullable, in line with the
                // DisallowNull attribute on the setter.
                Guard2.ThrowIfNull(value, StringTable.GetString(-1060739002));
                definition = value.ResolveChild(Host.Document);
                // Before the first GetChildGroup call there is no group to reset; it will be built
                // from the new definition when it is first requested.
                if (childGroup != null)
                    ResetChildGroup();
                OnChanged();
            }
        }
    }

    /// <summary>
    /// A group with pending edits is returned as is. Otherwise the group is created on first use,
    /// or invalidated when the definition's widget count or annotation flag, or the resolved state
    /// object, differs from the cached values.
    /// </summary>
    public ChildGroup GetChildGroup()
    {
        if (childGroupDirty)
            return childGroup;
        GetDefinitionInfo(out int a, out bool b);
        if (childGroup == null)
        {
            widgetCount = a;
            cachedState = GraphicsStateExtensions.ResolveState(this, ref Properties);
            hasAnnotationGroup = b;
            // The child state depends on hasAnnotationGroup, which is why that field is assigned
            // just before this line.
            childGroup = new ChildGroup(this, GetChildState(), false);
        }
        else if (!IsChildGroupCurrent(a, b))
        {
            widgetCount = a;
            cachedState = GraphicsStateExtensions.ResolveState(this, ref Properties);
            hasAnnotationGroup = b;
            childGroup.Invalidate(true);
        }
        return childGroup;
    }

    /// <summary>
    /// Replaces this element's child content with copies of another group's children, or empties it
    /// when the argument is null. GetChildGroup runs first, so the target group exists even on the
    /// first call.
    /// </summary>
    internal void SetChildGroup(ChildGroup? a)
    {
        ContentElementCollection b = GetChildGroup().Children();
        if (a is null == false)
        {
            // The source is loaded before its children are enumerated, so the enumeration sees its
            // full content.
            a.EnsureLoaded();
            b.Clear();
            PdfDocument c = childGroup.Document;
            PdfDocument d = a.Document;
            // When the two groups belong to different documents, a link from this document to the
            // source document is created and passed to every AttachElement call. Within one
            // document no link is passed.
            AttachMode? e = c != d ? c.CreateLink(d) : null;
            using ContentElementCollection.ElementCursor f = a.Children().GetCursor();
            while (f.MoveNext())
            {
                CloneResult g = f.Current;
                b.AttachElement(g, e);
            }
        }
        else
        {
            b.Clear();
        }
    }

    /// <summary>
    /// Any definition that is not a FormField reports zero widgets and no annotation group.
    /// </summary>
    private void GetDefinitionInfo(out int a, out bool b)
    {
        if (definition is FormField c)
        {
            a = c.GetWidgetCount();
            b = c.HasAnnotationGroup();
        }
        else
        {
            a = 0;
            b = false;
        }
    }

    /// <summary>
    /// The state check uses reference equality, so a newly resolved state object counts as a change
    /// even if its values are equal.
    /// </summary>
    private bool IsChildGroupCurrent(int a, bool b)
        => hasAnnotationGroup == b && widgetCount == a && ReferenceEquals(cachedState, GraphicsStateExtensions.ResolveState(this, ref Properties));

    /// <summary>
    /// The definition is exported as its own document using the resolved state and the chosen
    /// transform. Without given save options, the output format is inferred from the file path,
    /// starting from the host document's save options.
    /// </summary>
    public void Save(string a, SaveFormat? b)
    {
        Guard2.ThrowIfNull(a, StringTable.GetString(-1060724560));
        // The exported document is disposed once saving finishes, whether or not saving succeeds.
        using (PdfDocument c = GetDefinition().ExportDocument(GraphicsStateExtensions.ResolveState(this, ref Properties), GetSaveTransform(b), Host))
            c.SaveAsWith(a, b ?? SaveFormat.FromFilePath(Host.Document.GetSaveOptions(), a));
    }

    public void Save(System.IO.Stream a, SaveFormat? b)
    {
        Guard2.ThrowIfNull(a, StringTable.GetString(-1060723926));
        using (PdfDocument c = GetDefinition().ExportDocument(GraphicsStateExtensions.ResolveState(this, ref Properties), GetSaveTransform(b), Host))
            c.SaveToWith(a, b ?? Host.Document.GetSaveOptions());
    }

    /// <summary>
    /// Only EncodeOptions whose smoothing flag is false get an empty transform. Every other format,
    /// including null, gets GetFullTransform.
    /// </summary>
    private AffineTransform2 GetSaveTransform(SaveFormat? a)
    {
        if (a is EncodeOptions b && b.GetSmoothingFlag() == false)
        {
            return AffineTransform2.GetEmpty();
        }
        return GetFullTransform();
    }

    /// <summary>
    /// Replaces this element in its parent collection with a plain ElementGroup holding the form's
    /// content. The group carries this element's resolved state and Transform, plus the form's
    /// rectangle and matrix. Throws InvalidOperationException when the element has no parent
    /// collection.
    /// </summary>
    public ElementGroup ConvertToGroup(bool a)
    {
        if (ParentCollection == null)
        {
            throw new System.InvalidOperationException(MessageFormatter2.Format(StringTable.GetString(-1061095772),StringTable.GetString(-1061097309)));
        }
        ChildGroup d = GetChildGroup();
        d.EnsureLoaded();
        ContentElementCollection b = d.Children();
        // WrapRange from First to Last wraps every child. The wrapper is then removed from the
        // child collection so it can take this element's place in the parent.
        ElementGroup c = b.WrapRange(b.First, b.Last);
        b.Remove(c);
        c.Properties = GraphicsStateExtensions.ResolveState(this, ref Properties);
        c.Transform = Transform;
        // Reading Geometry2 goes through GetDefinition, so a non-FormField definition passes null
        // and no rectangle or matrix is applied.
        ApplyFormTransform(c, Geometry2);
        ParentCollection.ReplaceElement(this, c);
        if (a)
        {
            ConvertNested(c);
        }
        return c;
    }

    /// <summary>
    /// Walks a group's children in order. When a form is converted, b becomes the returned group,
    /// so GetNext continues after it. That group is not descended again, because
    /// ConvertToGroup(true) already converted its nested forms. Groups are descended, and every
    /// other kind is skipped.
    /// </summary>
    private static void ConvertNested(ElementGroup a)
    {
        for (CloneResult? b = a.Children().First; b != null; b = b.GetNext())
        {
            switch (b.GetElementKind())
            {
                case PageElementKind.Form:
                    b = ((FormInstance) b).ConvertToGroup(true);
                    continue;
                case PageElementKind.Group:
                    break;
                default:
                    continue;
            }
            ConvertNested((ElementGroup) b);
        }
    }

    /// <summary>
    /// Entry point that neither records transforms nor allocates the list.
    /// </summary>
    private static void ApplyFormTransform(ElementGroup a, FormField? b)
    {
        System.Collections.Generic.List<AffineTransform2>? c = null;
        ApplyFormTransform(a, b, false, ref c);
    }

    /// <summary>
    /// Adds a rectangle matching the form's bounding box, passing the group's first child to
    /// AddPath, and gives it the group's resolved state and pickable status. When the form matrix
    /// is not empty, it is prepended to the Transform of every strokable child.
    /// </summary>
    private static void ApplyFormTransform(ElementGroup a, FormField? b, bool c, ref System.Collections.Generic.List<AffineTransform2>? d)
    {
        if (b != null)
        {
            BoundingBox3 e = b.GetBoundingBox();
            ShapePath l = a.Children().AddPath(a.Children().First).AddRectangle(e.Left(), e.Bottom(), e.Width(), e.Height());
            l.Properties = GraphicsStateExtensions.ResolveState(a, ref a.Properties);
            l.IsPickable(true);
            AffineTransform2 i = b.GetMatrix();
            if (!i.IsEmpty())
            {
                if (c)
                {
                    // With c true, d gets one entry per child in order: a strokable child's
                    // Transform, or default for any other child, so entries line up with child
                    // positions.
                    d = new System.Collections.Generic.List<AffineTransform2>(a.Children().Count);
                    using (ContentElementCollection.ElementCursor f = a.Children().GetCursor())
                    {
                        while (f.MoveNext())
                        {
                            CloneResult j = f.Current;
                            if (j.IsStrokable())
                            {
                                ShapeElement g = (ShapeElement) j;
                                d.Add(g.Transform);
                                g.Transform.PrependMatrix(in i);
                            }
                            else if (c)
                            {
                                d.Add(default);
                            }
                        }
                    }
                }
                else
                {
                    using ContentElementCollection.ElementCursor k = a.Children().GetCursor();
                    while (k.MoveNext())
                    {
                        CloneResult j = k.Current;
                        if (j.IsStrokable())
                        {
                            ((ShapeElement) j).Transform.PrependMatrix(in i);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// With a true, the state handed to children is this element's resolved state with blend mode,
    /// soft mask, fill alpha and stroke alpha reset to their defaults. Otherwise it is the resolved
    /// state unchanged.
    /// </summary>
    internal ColorSpace3 GetChildState(bool a)
    {
        ColorSpace3 b = GraphicsStateExtensions.ResolveState(this, ref Properties);
        if (a)
        {
            ColorSpace3 c = b;
            Properties = b.CloneWith(null);
            GraphicsStateExtensions.SetBlendMode(this, hvc.Default.GetBlendMode(), false);
            GraphicsStateExtensions.SetSoftMask(this, hvc.Default.GetSoftMask(), false);
            GraphicsStateExtensions.SetFillAlpha(this, egq.Default.GetFillAlpha(), false);
            GraphicsStateExtensions.SetStrokeAlpha(this, ghy.Default.GetStrokeAlpha(), false);
            b = GraphicsStateExtensions.ResolveState(this, ref Properties);
            Properties = c;
        }
        return b;
    }

    internal ColorSpace3 GetChildState()
        => GetChildState(hasAnnotationGroup);

    /// <summary>
    /// After this call, setters copy values into the child group, and the next GetDefinition call
    /// rebuilds the definition from it.
    /// </summary>
    internal void MarkChildGroupDirty()
    {
        childGroupDirty = true;
        OnChanged();
    }

    private protected override CloneResult CreateChildElement(ContentElementCollection a, AttachMode? b)
        => CreateChild(a, b);

    /// <summary>
    /// The clone starts with an empty state and reads the definition through GetDefinition, so
    /// pending edits are included. When an attach mode is given, the definition is resolved into
    /// that mode's document. CopyFrom then copies the remaining element properties; the child group
    /// itself is not copied and stays null in the clone.
    /// </summary>
    internal ShapeElement CreateChild(ContentElementCollection a, AttachMode? b)
    {
        ContentObject2 c = GetDefinition();
        FormInstance g = new FormInstance(a, ColorSpace3.Empty, b == null ? c : c.ResolveChild(b.GetDocument()));
        g.CopyFrom(this, b);
        return g;
    }

    /// <summary>
    /// Uses the form field's appearance stream, falling back to the host's default resources when
    /// there is no FormField or no stream.
    /// </summary>
    PdfResourceDictionary FallbackBrush.GetResources() => Geometry2?.AppearanceStream ?? Host.GetDefaultResources();

    /// <summary>
    /// Yields null when the definition is not a FormField.
    /// </summary>
    DataNode2 IFormHost.GetDataNode() => Geometry2?.Content.GetNode();
    void IFormHost.SetDataNode(DataNode2 a)
    {
        // This host supports reads only. The data node and resource setters, and the editable,
        // required and read-only queries, throw NotSupportedException.
        throw new System.NotSupportedException();
    }
    bool IFormHost.IsEditable()
    {
        throw new System.NotSupportedException();
    }

    bool IFormHost.IsRequired()
    {
        throw new System.NotSupportedException();
    }

    bool IFormHost.IsReadOnly()
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// The rendering flag and style document come from the host. Implicit mode is fixed, there is
    /// no image context or cell, and the form instance reported is this element.
    /// </summary>
    bool IFormHost.IsRendering() => Host.Options.IsRendering();
    PdfDocument IFormHost.GetStyle() => Host.Document;

    ImplicitMode IFormHost.GetImplicitMode() => ImplicitMode.Implicit;

    ImageContext? IFormHost.GetImageContext() => null;

    FormInstance IFormHost.GetFormInstance() => this;

    Cell? IFormHost.GetCell() => null;

    void IFormHost.SetResources(PdfResourceDictionary? a)
    {
        throw new System.NotSupportedException();
    }
}
