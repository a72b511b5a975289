/*
 * Exposes one shape-formatting record, ShapeFormatData, and its fill, outline, dash and
 * picture-option parts through the IDataSeries and FormatTarget views that formatting code reads
 * and writes. Each area follows one pattern: a Field getter reads through the current shape
 * format, a setter writes through FormatApplier, and SetData applies a value to this node before
 * handing it to every node in Children. Shape fill is served by this node itself, while outline
 * fill is served by a nested FillHostAdapter that is created on first use, so the same fill
 * interfaces can reach either fill. Picture options come from an optional IFieldBound source, and
 * a non-null write without an enabled source throws.
 */
using System;
using System.Collections.Generic;
using GemBox.DrawingML;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Drawing;

internal partial class ShapeFormatDataNode :
    IShapeFormat2, IDataSeries<ShapeFormatData>, FormatTarget<ShapeFormatData>,
    IFillFormats, IDataSeries<FillDescriptor>, FormatTarget<FillDescriptor>, IShapeSource,
    IDataSeries<SolidFillFormatData>, FormatTarget<SolidFillFormatData>,
    IDataSeries<PatternFillFormatData>, FormatTarget<PatternFillFormatData>,
    IDataSeries<GradientFillFormatData>, FormatTarget<GradientFillFormatData>,
    IDataSeries<PictureFillFormatData>, FormatTarget<PictureFillFormatData>,
    IFormatOwner, IDataSeries<LineFormatData>, FormatTarget<LineFormatData>,
    IFieldBound, IDataSeries<PictureOptionsData>, FormatTarget<PictureOptionsData>
{
    #region Fields

    /// <summary>
    /// Holder whose Field is the ShapeFormatData this node works on. Every fill, outline and dash
    /// getter starts from its Field, so a null Field makes all of them return null.
    /// </summary>
    private readonly FormatTarget<ShapeFormatData> target;
    /// <summary>
    /// Returned unchanged as the Data of the ShapeFormatData series.
    /// </summary>
    private readonly IEnumerable<ShapeFormatData> shapeDataItems;
    private readonly IShapeSource shapeSource;
    /// <summary>
    /// Only the ShapeFormatData series reports this queue; the fill, outline and dash series return
    /// null for their queues.
    /// </summary>
    private readonly QueueSource queue;
    /// <summary>
    /// Nodes that receive propagated values. When null, every SetData call affects this node alone.
    /// </summary>
    private readonly IEnumerable<IShapeFormat2> children;
    /// <summary>
    /// Optional source for picture options. When it is null, picture options read as null, disabled
    /// and not atomic.
    /// </summary>
    private readonly IFieldBound pictureOptionsSource;
    /// <summary>
    /// Created on first request by EnsureFillHostAdapter and then reused.
    /// </summary>
    private FillHostAdapter fillHostAdapter;

    #endregion

    #region Constructors

    /// <summary>
    /// Stores the references without checking them. target and shapeSource are dereferenced later
    /// without null checks, while the last three arguments may stay null.
    /// </summary>
    internal ShapeFormatDataNode(FormatTarget<ShapeFormatData> target, IEnumerable<ShapeFormatData> shapeDataItems, IShapeSource shapeSource, QueueSource queue = null, IEnumerable<IShapeFormat2> children = null, IFieldBound pictureOptionsSource = null)
    {
        this.target = target;
        this.shapeDataItems = shapeDataItems;
        this.shapeSource = shapeSource;
        this.queue = queue;
        this.children = children;
        this.pictureOptionsSource = pictureOptionsSource;
    }

    #endregion

    #region Shape data

    /// <summary>
    /// Every propagation loop reads this property rather than the field, so an override changes
    /// which nodes receive values.
    /// </summary>
    protected virtual IEnumerable<IShapeFormat2> Children => this.children;

    protected virtual ShapeFormatData GetShapeFormat() => this.target.Field;

    protected virtual void SetShapeFormat(ShapeFormatData value) => this.target.Field = value;

    protected virtual IEnumerable<ShapeFormatData> GetShapeDataItems() => this.shapeDataItems;

    private bool IsShapeDataAtomic() => true;

    private IDataSink<ShapeFormatData> GetShapeDataQueue() => this.queue;

    /// <summary>
    /// Applies the value to this node first, then to each child in order. value is passed by ref,
    /// so anything the propagation call stores into it is what the next child receives.
    /// </summary>
    protected virtual void SetShapeData(ShapeFormatData value)
    {
        FormatApplier.Apply<ShapeFormatData>((IDataSeries<ShapeFormatData>)this, value);
        if (this.Children != null)
        {
            foreach (IShapeFormat2 child in this.Children)
                this.PropagateShapeData(child, ref value);
        }
    }

    /// <summary>
    /// Applies a single setter, such as FillSet or OutlineSet, to this node. The value reaches
    /// children only when it does not implement ICloneable2. A null value therefore propagates,
    /// because `null is ICloneable2` is false.
    /// </summary>
    protected virtual void SetShapeData<TValue>(Action<ShapeFormatData, TValue> setter, TValue value)
    {
        FormatApplier.Apply<ShapeFormatData, TValue>((IDataSeries<ShapeFormatData>)this, setter, value);
        if (!(value is ICloneable2) && this.Children != null)
        {
            foreach (IShapeFormat2 child in this.Children)
                this.PropagateShapeData<TValue>(child, setter, value);
        }
    }

    /// <summary>
    /// Children whose own ShapeFormatData is null are skipped, so this step only updates existing
    /// child formats.
    /// </summary>
    protected virtual void PropagateShapeData<TValue>(IShapeFormat2 child, Action<ShapeFormatData, TValue> setter, TValue value)
    {
        if (child.Field != null)
            ((IDataSeries<ShapeFormatData>)child).SetData<TValue>(setter, value);
    }

    /// <summary>
    /// The node itself serves the shape fill interfaces. Outline fill goes through the adapter
    /// instead (see GetFillHostAdapter).
    /// </summary>
    protected IFillFormats GetFillHost() => this;

    protected IFormatOwner GetLineHost() => this;

    /// <summary>
    /// Routes through the virtual accessors so subclass overrides apply to interface callers too.
    /// </summary>
    ShapeFormatData FormatTarget<ShapeFormatData>.Field
    {
        get => this.GetShapeFormat();
        set => this.SetShapeFormat(value);
    }

    IEnumerable<ShapeFormatData> IDataSeries<ShapeFormatData>.Data => this.GetShapeDataItems();

    bool IDataSeries<ShapeFormatData>.IsDataAtomic => this.IsShapeDataAtomic();

    IDataSink<ShapeFormatData> IDataSeries<ShapeFormatData>.Queue => this.GetShapeDataQueue();

    void IDataSeries<ShapeFormatData>.SetData(ShapeFormatData value) => this.SetShapeData(value);

    void IDataSeries<ShapeFormatData>.SetData<TValue>(Action<ShapeFormatData, TValue> setter, TValue value) => this.SetShapeData<TValue>(setter, value);

    IFillFormats IShapeFormat2.GetFill() => this.GetFillHost();

    IFormatOwner IShapeFormat2.GetOutline() => this.GetLineHost();

    #endregion

    #region Fill

    /// <summary>
    /// Returns null when there is no shape format yet.
    /// </summary>
    protected virtual FillDescriptor GetShapeFill() => this.GetShapeFormat()?.Fill;

    /// <summary>
    /// Writing the fill goes through SetShapeData&lt;FillDescriptor&gt;, so a replaced fill is also
    /// pushed to children under the ICloneable2 rule.
    /// </summary>
    protected virtual void SetShapeFill(FillDescriptor fill) => this.SetShapeData<FillDescriptor>(ShapeFormatData.FillSet, fill);

    private bool IsFillAtomic() => true;

    /// <summary>
    /// Fill has no queue. GetFillQueueAs and GetOutlineFillQueue derive from this method, so they
    /// yield null as well.
    /// </summary>
    private IDataSink<FillDescriptor> GetFillQueue() => null;

    /// <summary>
    /// Applies the fill to this node's fill series, then hands it by ref to each child in turn.
    /// </summary>
    private void ApplyFill(FillDescriptor fill)
    {
        FormatApplier.Apply<FillDescriptor>((IDataSeries<FillDescriptor>)this, fill);
        if (this.Children != null)
        {
            foreach (IShapeFormat2 child in this.Children)
                this.PropagateFill(child, ref fill);
        }
    }

    private TValue SelectFill<TValue>(Func<FillDescriptor, TValue> selector) => default(TValue);

    private void ApplyFill<TValue>(Action<FillDescriptor, TValue> setter, TValue value)
    {
    }

    /// <summary>
    /// Shape fill and outline fill both resolve colors through this one shapeSource.
    /// </summary>
    private ColorChoice GetColor(BindingKey key) => this.shapeSource.GetColor(key);

    private ColorChoice GetDefaultColor() => this.shapeSource.GetDefaultColor();

    private IDataSeries<SolidFillFormatData> GetSolidFillSeries() => this;

    private IDataSeries<PatternFillFormatData> GetPatternFillSeries() => this;

    private IDataSeries<GradientFillFormatData> GetGradientFillSeries() => this;

    private IDataSeries<PictureFillFormatData> GetPictureFillSeries() => this;

    /// <summary>
    /// The `as` cast returns null when the stored fill is of another type. For example, asking for
    /// SolidFillFormatData while a pattern fill is set gives null rather than throwing.
    /// </summary>
    protected virtual TFillFormatData GetFillAs<TFillFormatData>() where TFillFormatData : FillDescriptor
        => this.GetShapeFill() as TFillFormatData;

    /// <summary>
    /// The type parameter only narrows the argument. Storage takes the same FillSet path as
    /// SetShapeFill.
    /// </summary>
    protected virtual void SetFillAs<TFillFormatData>(TFillFormatData fill) where TFillFormatData : FillDescriptor
        => this.SetShapeFill(fill);

    private bool IsFillAtomicAs<TFillFormatData>() where TFillFormatData : FillDescriptor => this.IsFillAtomic();

    private IDataSink<TFillFormatData> GetFillQueueAs<TFillFormatData>() where TFillFormatData : FillDescriptor
        => this.GetFillQueue() as IDataSink<TFillFormatData>;

    /// <summary>
    /// Untyped fill view. The getter and setter go through GetShapeFill and SetShapeFill, so typed
    /// and untyped writes land in the same place.
    /// </summary>
    FillDescriptor FormatTarget<FillDescriptor>.Field
    {
        get => this.GetShapeFill();
        set => this.SetShapeFill(value);
    }

    IEnumerable<FillDescriptor> IDataSeries<FillDescriptor>.Data => this.GetFillItems();

    bool IDataSeries<FillDescriptor>.IsDataAtomic => this.IsFillAtomic();

    IDataSink<FillDescriptor> IDataSeries<FillDescriptor>.Queue => this.GetFillQueue();

    void IDataSeries<FillDescriptor>.SetData(FillDescriptor value) => this.ApplyFill(value);

    void IDataSeries<FillDescriptor>.SetData<TValue>(Action<FillDescriptor, TValue> setter, TValue value) => this.ApplyFill<TValue>(setter, value);

    ColorChoice IShapeSource.GetColor(BindingKey key) => this.GetColor(key);

    ColorChoice IShapeSource.GetDefaultColor() => this.GetDefaultColor();

    IDataSeries<SolidFillFormatData> IFillFormats.GetSolidFill() => this.GetSolidFillSeries();

    IDataSeries<PatternFillFormatData> IFillFormats.GetPatternFill() => this.GetPatternFillSeries();

    IDataSeries<GradientFillFormatData> IFillFormats.GetGradientFill() => this.GetGradientFillSeries();

    IDataSeries<PictureFillFormatData> IFillFormats.GetPictureFill() => this.GetPictureFillSeries();

    /// <summary>
    /// The typed setter forwards to SetFillAs, so a solid fill written here replaces whatever fill
    /// was there before.
    /// </summary>
    SolidFillFormatData FormatTarget<SolidFillFormatData>.Field
    {
        set => this.SetFillAs<SolidFillFormatData>(value);
    }

    bool IDataSeries<SolidFillFormatData>.IsDataAtomic => this.IsFillAtomicAs<SolidFillFormatData>();

    void IDataSeries<SolidFillFormatData>.SetData(SolidFillFormatData value) => this.ApplyFill<SolidFillFormatData>(value);

    void IDataSeries<SolidFillFormatData>.SetData<TValue>(Action<SolidFillFormatData, TValue> setter, TValue value)
        => this.ApplyFill<SolidFillFormatData, TValue>(setter, value);

    PatternFillFormatData FormatTarget<PatternFillFormatData>.Field
    {
        set => this.SetFillAs<PatternFillFormatData>(value);
    }

    bool IDataSeries<PatternFillFormatData>.IsDataAtomic => this.IsFillAtomicAs<PatternFillFormatData>();

    void IDataSeries<PatternFillFormatData>.SetData(PatternFillFormatData value) => this.ApplyFill<PatternFillFormatData>(value);

    void IDataSeries<PatternFillFormatData>.SetData<TValue>(Action<PatternFillFormatData, TValue> setter, TValue value)
        => this.ApplyFill<PatternFillFormatData, TValue>(setter, value);

    GradientFillFormatData FormatTarget<GradientFillFormatData>.Field
    {
        set => this.SetFillAs<GradientFillFormatData>(value);
    }

    bool IDataSeries<GradientFillFormatData>.IsDataAtomic => this.IsFillAtomicAs<GradientFillFormatData>();

    void IDataSeries<GradientFillFormatData>.SetData(GradientFillFormatData value) => this.ApplyFill<GradientFillFormatData>(value);

    void IDataSeries<GradientFillFormatData>.SetData<TValue>(Action<GradientFillFormatData, TValue> setter, TValue value)
        => this.ApplyFill<GradientFillFormatData, TValue>(setter, value);

    PictureFillFormatData FormatTarget<PictureFillFormatData>.Field
    {
        set => this.SetFillAs<PictureFillFormatData>(value);
    }

    bool IDataSeries<PictureFillFormatData>.IsDataAtomic => this.IsFillAtomicAs<PictureFillFormatData>();

    void IDataSeries<PictureFillFormatData>.SetData(PictureFillFormatData value) => this.ApplyFill<PictureFillFormatData>(value);

    void IDataSeries<PictureFillFormatData>.SetData<TValue>(Action<PictureFillFormatData, TValue> setter, TValue value)
        => this.ApplyFill<PictureFillFormatData, TValue>(setter, value);

    #endregion

    #region Outline

    /// <summary>
    /// Returns null when there is no shape format.
    /// </summary>
    protected virtual LineFormatData GetShapeOutline() => this.GetShapeFormat()?.Outline;

    /// <summary>
    /// Replaces the whole outline through the shape-level setter path, so the new outline
    /// propagates to children like a fill does.
    /// </summary>
    protected virtual void SetShapeOutline(LineFormatData outline) => this.SetShapeData<LineFormatData>(ShapeFormatData.OutlineSet, outline);

    private bool IsOutlineAtomic() => true;

    private IDataSink<LineFormatData> GetOutlineQueue() => null;

    /// <summary>
    /// Applies the outline to this node's line series, then hands it by ref to each child.
    /// </summary>
    protected virtual void SetOutlineData(LineFormatData outline)
    {
        FormatApplier.Apply<LineFormatData>((IDataSeries<LineFormatData>)this, outline);
        if (this.Children != null)
        {
            foreach (IShapeFormat2 child in this.Children)
                this.PropagateOutlineData(child, ref outline);
        }
    }

    /// <summary>
    /// Same as SetShapeData&lt;TValue&gt;, but for line properties. Values implementing ICloneable2
    /// stay on this node.
    /// </summary>
    protected virtual void SetOutlineData<TValue>(Action<LineFormatData, TValue> setter, TValue value)
    {
        FormatApplier.Apply<LineFormatData, TValue>((IDataSeries<LineFormatData>)this, setter, value);
        if (!(value is ICloneable2) && this.Children != null)
        {
            foreach (IShapeFormat2 child in this.Children)
                this.PropagateOutlineData<TValue>(child, setter, value);
        }
    }

    /// <summary>
    /// Children whose outline Field is null are left unchanged.
    /// </summary>
    protected virtual void PropagateOutlineData<TValue>(IShapeFormat2 child, Action<LineFormatData, TValue> setter, TValue value)
    {
        if (child.GetOutline().Field != null)
            ((IDataSeries<LineFormatData>)child.GetOutline()).SetData<TValue>(setter, value);
    }

    /// <summary>
    /// Builds the adapter once and caches it, so every outline-fill series handed out is the same
    /// instance.
    /// </summary>
    private FillHostAdapter EnsureFillHostAdapter()
        => this.fillHostAdapter ?? (this.fillHostAdapter = new FillHostAdapter(this));

    protected IFillFormats GetFillHostAdapter() => this.EnsureFillHostAdapter();

    /// <summary>
    /// The node itself answers dash-type queries for its outline.
    /// </summary>
    protected IDashTypeHolder GetDashHost() => this;

    LineFormatData FormatTarget<LineFormatData>.Field
    {
        get => this.GetShapeOutline();
        set => this.SetShapeOutline(value);
    }

    IEnumerable<LineFormatData> IDataSeries<LineFormatData>.Data => this.GetOutlineItems();

    bool IDataSeries<LineFormatData>.IsDataAtomic => this.IsOutlineAtomic();

    IDataSink<LineFormatData> IDataSeries<LineFormatData>.Queue => this.GetOutlineQueue();

    void IDataSeries<LineFormatData>.SetData(LineFormatData value) => this.SetOutlineData(value);

    void IDataSeries<LineFormatData>.SetData<TValue>(Action<LineFormatData, TValue> setter, TValue value) => this.SetOutlineData<TValue>(setter, value);

    /// <summary>
    /// Returns the adapter, not this node. A caller going through GetOutline().GetFill() therefore
    /// edits the outline's fill rather than the shape fill.
    /// </summary>
    IFillFormats IFormatOwner.GetFill() => this.GetFillHostAdapter();

    IDashTypeHolder IFormatOwner.GetDashes() => this.GetDashHost();

    #endregion

    #region Dashes

    /// <summary>
    /// Null when there is no outline.
    /// </summary>
    protected virtual DashList<SizeValue> GetOutlineDashes() => this.GetShapeOutline()?.Dashes;

    /// <summary>
    /// Calls FormatApplier directly with DashesSet rather than SetOutlineData&lt;TValue&gt;, so the
    /// child loop in that method does not run for this write.
    /// </summary>
    protected virtual void SetOutlineDashes(DashList<SizeValue> dashes)
        => FormatApplier.Apply<LineFormatData, DashList<SizeValue>>((IDataSeries<LineFormatData>)this, LineFormatData.DashesSet, dashes);

    private bool IsDashesAtomic() => true;

    private IDataSink<DashList<SizeValue>> GetDashesQueue() => null;

    /// <summary>
    /// Applies the dash list to this node's dash series, then hands it by ref to each child.
    /// </summary>
    protected virtual void SetDashesData(DashList<SizeValue> dashes)
    {
        FormatApplier.Apply<DashList<SizeValue>>((IDataSeries<DashList<SizeValue>>)this, dashes);
        if (this.Children != null)
        {
            foreach (IShapeFormat2 child in this.Children)
                this.PropagateDashesData(child, ref dashes);
        }
    }

    /// <summary>
    /// The dash-list counterpart of SetShapeData&lt;TValue&gt;. Values implementing ICloneable2 are
    /// not pushed to children.
    /// </summary>
    protected virtual void SetDashesData<TValue>(Action<DashList<SizeValue>, TValue> setter, TValue value)
    {
        FormatApplier.Apply<DashList<SizeValue>, TValue>((IDataSeries<DashList<SizeValue>>)this, setter, value);
        if (!(value is ICloneable2) && this.Children != null)
        {
            foreach (IShapeFormat2 child in this.Children)
                this.PropagateDashesData<TValue>(child, setter, value);
        }
    }

    /// <summary>
    /// Skips children whose dash list is null.
    /// </summary>
    protected virtual void PropagateDashesData<TValue>(IShapeFormat2 child, Action<DashList<SizeValue>, TValue> setter, TValue value)
    {
        if (child.GetOutline().GetDashes().Field != null)
            ((IDataSeries<DashList<SizeValue>>)child.GetOutline().GetDashes()).SetData<TValue>(setter, value);
    }

    /// <summary>
    /// Writes the dash type onto this node's line data through DashTypeSet, then offers it to each
    /// child.
    /// </summary>
    protected virtual void SetDashStyle(DashType? dashType)
    {
        FormatApplier.Apply<LineFormatData, DashType?>((IDataSeries<LineFormatData>)this, LineFormatData.DashTypeSet, dashType);
        if (this.Children != null)
        {
            foreach (IShapeFormat2 child in this.Children)
                this.PropagateDashStyle(child, dashType);
        }
    }

    /// <summary>
    /// Overwrites only children that already have a dash type. For example, a child holding a value
    /// takes the new one, possibly null, while a child holding null keeps null.
    /// </summary>
    protected virtual void PropagateDashStyle(IShapeFormat2 child, DashType? dashType)
    {
        if (child.GetOutline().GetDashes().GetDashType().HasValue)
            child.GetOutline().GetDashes().SetDashType(dashType);
    }

    DashList<SizeValue> FormatTarget<DashList<SizeValue>>.Field
    {
        get => this.GetOutlineDashes();
        set => this.SetOutlineDashes(value);
    }

    IEnumerable<DashList<SizeValue>> IDataSeries<DashList<SizeValue>>.Data => this.GetDashesItems();

    bool IDataSeries<DashList<SizeValue>>.IsDataAtomic => this.IsDashesAtomic();

    IDataSink<DashList<SizeValue>> IDataSeries<DashList<SizeValue>>.Queue => this.GetDashesQueue();

    void IDataSeries<DashList<SizeValue>>.SetData(DashList<SizeValue> value) => this.SetDashesData(value);

    void IDataSeries<DashList<SizeValue>>.SetData<TValue>(Action<DashList<SizeValue>, TValue> setter, TValue value) => this.SetDashesData<TValue>(setter, value);

    DashType? IDashTypeHolder.GetDashType() => this.GetDashStyle();

    void IDashTypeHolder.SetDashType(DashType? value) => this.SetDashStyle(value);

    #endregion

    #region Outline fill

    /// <summary>
    /// Null when there is no outline.
    /// </summary>
    protected virtual FillDescriptor GetOutlineFill() => this.GetShapeOutline()?.Fill;

    /// <summary>
    /// Outline fill accepts null, which clears it, or any fill type except Picture and Group. Those
    /// two types throw InvalidOperationException with a message built around the fill type.
    /// </summary>
    protected virtual void SetOutlineFill(FillDescriptor fill)
    {
        // Starts as "has a fill" so that null skips the type check and is written as-is.
        bool isRejected = fill != null;
        if (isRejected)
        {
            FillType fillType = fill.FillDataType;
            isRejected = fillType == FillType.Picture || fillType == FillType.Group;
        }

        if (isRejected)
            throw new InvalidOperationException($"{StringTable.GetLabel(-535512812)}{fill.FillDataType}{StringTable.GetLabel(-535512786)}");

        // Stores the fill through the line series' FillSet setter, not the shape-level fill.
        FormatApplier.Apply<LineFormatData, FillDescriptor>((IDataSeries<LineFormatData>)this, LineFormatData.FillSet, fill);
    }

    private bool IsOutlineFillAtomic() => true;

    /// <summary>
    /// Shares the fill queue, which is null.
    /// </summary>
    private IDataSink<FillDescriptor> GetOutlineFillQueue() => this.GetFillQueue();

    /// <summary>
    /// Applies the fill through the adapter's series, so FormatApplier sees the outline fill rather
    /// than the shape fill, then hands the value by ref to each child.
    /// </summary>
    private void ApplyOutlineFill(FillDescriptor fill)
    {
        FormatApplier.Apply<FillDescriptor>((IDataSeries<FillDescriptor>)this.GetFillHostAdapter(), fill);
        if (this.Children != null)
        {
            foreach (IShapeFormat2 child in this.Children)
                this.PropagateOutlineFill(child, ref fill);
        }
    }

    private TValue SelectOutlineFill<TValue>(Func<FillDescriptor, TValue> selector) => default(TValue);

    private void ApplyOutlineFill<TValue>(Action<FillDescriptor, TValue> setter, TValue value)
    {
    }

    /// <summary>
    /// All four typed outline-fill series are the one cached adapter.
    /// </summary>
    private IDataSeries<SolidFillFormatData> GetOutlineSolidFillSeries() => this.EnsureFillHostAdapter();

    private IDataSeries<PatternFillFormatData> GetOutlinePatternFillSeries() => this.EnsureFillHostAdapter();

    private IDataSeries<GradientFillFormatData> GetOutlineGradientFillSeries() => this.EnsureFillHostAdapter();

    private IDataSeries<PictureFillFormatData> GetOutlinePictureFillSeries() => this.EnsureFillHostAdapter();

    /// <summary>
    /// Same `as` semantics as GetFillAs: null when the outline fill is of another type.
    /// </summary>
    protected virtual TFillFormatData GetOutlineFillAs<TFillFormatData>() where TFillFormatData : FillDescriptor
        => this.GetOutlineFill() as TFillFormatData;

    /// <summary>
    /// Goes through SetOutlineFill, so the Picture and Group rejection also applies to typed writes
    /// from the adapter.
    /// </summary>
    protected virtual void SetOutlineFillAs<TFillFormatData>(TFillFormatData fill) where TFillFormatData : FillDescriptor
        => this.SetOutlineFill(fill);

    private bool IsOutlineFillAtomicAs<TFillFormatData>() where TFillFormatData : FillDescriptor => this.IsOutlineFillAtomic();

    private IDataSink<TFillFormatData> GetOutlineFillQueueAs<TFillFormatData>() where TFillFormatData : FillDescriptor
        => this.GetOutlineFillQueue() as IDataSink<TFillFormatData>;

    #endregion

    #region Picture options

    /// <summary>
    /// False when there is no source; otherwise the source decides.
    /// </summary>
    protected virtual bool HasPictureOptions() => this.pictureOptionsSource?.IsPictureOptionsEnabled() ?? false;

    protected virtual PictureOptionsData GetPictureOptions() => this.pictureOptionsSource?.Field;

    /// <summary>
    /// With an enabled source the value is stored there. Without one, writing null is a no-op and
    /// any other value throws InvalidOperationException.
    /// </summary>
    protected virtual void SetPictureOptions(PictureOptionsData value)
    {
        if (this.HasPictureOptions())
        {
            this.pictureOptionsSource.Field = value;
            return;
        }

        if (value != null)
            throw new InvalidOperationException();
    }

    /// <summary>
    /// Null when there is no source.
    /// </summary>
    protected virtual IEnumerable<PictureOptionsData> GetPictureOptionsItems() => this.pictureOptionsSource?.Data;

    /// <summary>
    /// Unlike the other sections, which always report true, this reports false without a source.
    /// </summary>
    private bool IsPictureOptionsAtomic() => this.pictureOptionsSource?.IsDataAtomic ?? false;

    private IDataSink<PictureOptionsData> GetPictureOptionsQueue() => this.pictureOptionsSource?.Queue;

    /// <summary>
    /// Applies the options to this node's series, then hands them by ref to each child.
    /// </summary>
    protected virtual void SetPictureOptionsData(PictureOptionsData value)
    {
        FormatApplier.Apply<PictureOptionsData>((IDataSeries<PictureOptionsData>)this, value);
        if (this.Children != null)
        {
            foreach (IShapeFormat2 child in this.Children)
                this.PropagatePictureOptionsData(child, ref value);
        }
    }

    /// <summary>
    /// Picture-options counterpart of the setter-based pattern. ICloneable2 values are not pushed
    /// to children.
    /// </summary>
    protected virtual void SetPictureOptionsData<TValue>(Action<PictureOptionsData, TValue> setter, TValue value)
    {
        FormatApplier.Apply<PictureOptionsData, TValue>((IDataSeries<PictureOptionsData>)this, setter, value);
        if (!(value is ICloneable2) && this.Children != null)
        {
            foreach (IShapeFormat2 child in this.Children)
                this.PropagatePictureOptionsData<TValue>(child, setter, value);
        }
    }

    /// <summary>
    /// Only children that also implement IFieldBound and already hold picture options are updated;
    /// all other children are skipped.
    /// </summary>
    protected virtual void PropagatePictureOptionsData<TValue>(IShapeFormat2 child, Action<PictureOptionsData, TValue> setter, TValue value)
    {
        var bound = child as IFieldBound;
        if (bound != null && bound.Field != null)
            ((IDataSeries<PictureOptionsData>)bound).SetData<TValue>(setter, value);
    }

    /// <summary>
    /// Exposes the same enabled check used by SetPictureOptions, so a parent node can query this
    /// node as its own source.
    /// </summary>
    bool IFieldBound.IsPictureOptionsEnabled() => this.HasPictureOptions();

    PictureOptionsData FormatTarget<PictureOptionsData>.Field
    {
        get => this.GetPictureOptions();
        set => this.SetPictureOptions(value);
    }

    IEnumerable<PictureOptionsData> IDataSeries<PictureOptionsData>.Data => this.GetPictureOptionsItems();

    bool IDataSeries<PictureOptionsData>.IsDataAtomic => this.IsPictureOptionsAtomic();

    IDataSink<PictureOptionsData> IDataSeries<PictureOptionsData>.Queue => null;

    void IDataSeries<PictureOptionsData>.SetData(PictureOptionsData value) => this.SetPictureOptionsData(value);

    void IDataSeries<PictureOptionsData>.SetData<TValue>(Action<PictureOptionsData, TValue> setter, TValue value) => this.SetPictureOptionsData<TValue>(setter, value);

    #endregion

    #region FillHostAdapter

    /// <summary>
    /// Second view over the owning node that maps the fill interfaces to the outline fill. A
    /// separate object is needed because the owner already implements these same interfaces for the
    /// shape fill, and a class can implement each interface only once.
    /// </summary>
    private sealed class FillHostAdapter :
        IFillFormats, IDataSeries<FillDescriptor>, FormatTarget<FillDescriptor>, IShapeSource,
        IDataSeries<SolidFillFormatData>, FormatTarget<SolidFillFormatData>,
        IDataSeries<PatternFillFormatData>, FormatTarget<PatternFillFormatData>,
        IDataSeries<GradientFillFormatData>, FormatTarget<GradientFillFormatData>,
        IDataSeries<PictureFillFormatData>, FormatTarget<PictureFillFormatData>
    {
        /// <summary>
        /// Back-reference to the owner. The adapter keeps no format data of its own.
        /// </summary>
        private readonly ShapeFormatDataNode HostAdapterOwner;

        internal FillHostAdapter(ShapeFormatDataNode owner)
        {
            this.HostAdapterOwner = owner;
        }

        /// <summary>
        /// Reads and writes the owner's outline fill. The setter is subject to the Picture and
        /// Group rejection.
        /// </summary>
        FillDescriptor FormatTarget<FillDescriptor>.Field
        {
            get => this.HostAdapterOwner.GetOutlineFill();
            set => this.HostAdapterOwner.SetOutlineFill(value);
        }

        /// <summary>
        /// Items come from the owner's outline-fill list.
        /// </summary>
        IEnumerable<FillDescriptor> IDataSeries<FillDescriptor>.Data => this.HostAdapterOwner.GetOutlineFillItems();

        bool IDataSeries<FillDescriptor>.IsDataAtomic => this.HostAdapterOwner.IsOutlineFillAtomic();

        IDataSink<FillDescriptor> IDataSeries<FillDescriptor>.Queue => this.HostAdapterOwner.GetOutlineFillQueue();

        /// <summary>
        /// Routes to the owner's ApplyOutlineFill, which applies through this adapter and then
        /// propagates to the owner's children.
        /// </summary>
        void IDataSeries<FillDescriptor>.SetData(FillDescriptor value) => this.HostAdapterOwner.ApplyOutlineFill(value);

        void IDataSeries<FillDescriptor>.SetData<TValue>(Action<FillDescriptor, TValue> setter, TValue value)
            => this.HostAdapterOwner.ApplyOutlineFill<TValue>(setter, value);

        /// <summary>
        /// Colors come from the owner's shapeSource, the same one the shape fill uses.
        /// </summary>
        ColorChoice IShapeSource.GetColor(BindingKey key) => this.HostAdapterOwner.GetColor(key);

        ColorChoice IShapeSource.GetDefaultColor() => this.HostAdapterOwner.GetDefaultColor();

        /// <summary>
        /// Each typed getter returns the owner's cached adapter, which is this instance.
        /// </summary>
        IDataSeries<SolidFillFormatData> IFillFormats.GetSolidFill() => this.HostAdapterOwner.GetOutlineSolidFillSeries();

        IDataSeries<PatternFillFormatData> IFillFormats.GetPatternFill() => this.HostAdapterOwner.GetOutlinePatternFillSeries();

        IDataSeries<GradientFillFormatData> IFillFormats.GetGradientFill() => this.HostAdapterOwner.GetOutlineGradientFillSeries();

        IDataSeries<PictureFillFormatData> IFillFormats.GetPictureFill() => this.HostAdapterOwner.GetOutlinePictureFillSeries();

        /// <summary>
        /// Typed writes reach SetOutlineFill through SetOutlineFillAs, so they replace the outline
        /// fill under the same type check.
        /// </summary>
        SolidFillFormatData FormatTarget<SolidFillFormatData>.Field
        {
            set => this.HostAdapterOwner.SetOutlineFillAs<SolidFillFormatData>(value);
        }

        bool IDataSeries<SolidFillFormatData>.IsDataAtomic => this.HostAdapterOwner.IsOutlineFillAtomicAs<SolidFillFormatData>();

        void IDataSeries<SolidFillFormatData>.SetData(SolidFillFormatData value)
            => this.HostAdapterOwner.ApplyOutlineFill<SolidFillFormatData>(value);

        void IDataSeries<SolidFillFormatData>.SetData<TValue>(Action<SolidFillFormatData, TValue> setter, TValue value)
            => this.HostAdapterOwner.ApplyOutlineFill<SolidFillFormatData, TValue>(setter, value);

        PatternFillFormatData FormatTarget<PatternFillFormatData>.Field
        {
            set => this.HostAdapterOwner.SetOutlineFillAs<PatternFillFormatData>(value);
        }

        bool IDataSeries<PatternFillFormatData>.IsDataAtomic => this.HostAdapterOwner.IsOutlineFillAtomicAs<PatternFillFormatData>();

        void IDataSeries<PatternFillFormatData>.SetData(PatternFillFormatData value)
            => this.HostAdapterOwner.ApplyOutlineFill<PatternFillFormatData>(value);

        void IDataSeries<PatternFillFormatData>.SetData<TValue>(Action<PatternFillFormatData, TValue> setter, TValue value)
            => this.HostAdapterOwner.ApplyOutlineFill<PatternFillFormatData, TValue>(setter, value);

        GradientFillFormatData FormatTarget<GradientFillFormatData>.Field
        {
            set => this.HostAdapterOwner.SetOutlineFillAs<GradientFillFormatData>(value);
        }

        bool IDataSeries<GradientFillFormatData>.IsDataAtomic => this.HostAdapterOwner.IsOutlineFillAtomicAs<GradientFillFormatData>();

        void IDataSeries<GradientFillFormatData>.SetData(GradientFillFormatData value)
            => this.HostAdapterOwner.ApplyOutlineFill<GradientFillFormatData>(value);

        void IDataSeries<GradientFillFormatData>.SetData<TValue>(Action<GradientFillFormatData, TValue> setter, TValue value)
            => this.HostAdapterOwner.ApplyOutlineFill<GradientFillFormatData, TValue>(setter, value);

        PictureFillFormatData FormatTarget<PictureFillFormatData>.Field
        {
            set => this.HostAdapterOwner.SetOutlineFillAs<PictureFillFormatData>(value);
        }

        bool IDataSeries<PictureFillFormatData>.IsDataAtomic => this.HostAdapterOwner.IsOutlineFillAtomicAs<PictureFillFormatData>();

        void IDataSeries<PictureFillFormatData>.SetData(PictureFillFormatData value)
            => this.HostAdapterOwner.ApplyOutlineFill<PictureFillFormatData>(value);

        void IDataSeries<PictureFillFormatData>.SetData<TValue>(Action<PictureFillFormatData, TValue> setter, TValue value)
            => this.HostAdapterOwner.ApplyOutlineFill<PictureFillFormatData, TValue>(setter, value);
    }

    #endregion
}
