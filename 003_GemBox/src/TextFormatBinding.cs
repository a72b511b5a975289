using System;
using System.Collections.Generic;

using GemBox.DrawingML;

internal partial class TextFormatBinding : ITextFormatHolder, IDataSeries<TextFormatData>, FormatTarget<TextFormatData>,
	IFillFormats, IDataSeries<FillDescriptor>, FormatTarget<FillDescriptor>, IShapeSource,
	IDataSeries<SolidFillFormatData>, FormatTarget<SolidFillFormatData>,
	IDataSeries<PatternFillFormatData>, FormatTarget<PatternFillFormatData>,
	IDataSeries<GradientFillFormatData>, FormatTarget<GradientFillFormatData>,
	IDataSeries<PictureFillFormatData>, FormatTarget<PictureFillFormatData>,
	IFormatOwner, IDataSeries<LineFormatData>, FormatTarget<LineFormatData>,
	IDashTypeHolder, IDataSeries<DashList<SizeValue>>, FormatTarget<DashList<SizeValue>>
{
	/// <summary>
	/// Where the text format value lives: GetTextFormat and SetTextFormat read and write its Field
	/// directly, so the binding keeps no TextFormatData of its own.
	/// </summary>
	private readonly FormatTarget<TextFormatData> fieldAccessor;
	/// <summary>
	/// Returned unchanged as the Data of the TextFormatData series; nothing here enumerates it.
	/// </summary>
	private readonly IEnumerable<TextFormatData> dataItems;
	/// <summary>
	/// Single source of colors for the text, outline and underline levels; both adapters reach it
	/// through the owner's GetColor and GetDefaultColor.
	/// </summary>
	private readonly IShapeSource propertySource;
	/// <summary>
	/// May be null, since the constructor parameter defaults to null. It serves only as the queue
	/// of the TextFormatData series; the fill, outline and dash series report a null queue.
	/// </summary>
	private readonly QueueSource queueSource;
	/// <summary>
	/// Created on the first call to GetUnderlineAdapter and reused afterwards, so repeated requests
	/// for the run format return the same instance.
	/// </summary>
	private UnderlineAdapter underlineAdapter;
	/// <summary>
	/// Created on the first call to GetOutlineAdapter and reused afterwards, shared by the
	/// paragraph format's fill formats and the four outline typed fill series.
	/// </summary>
	private OutlineAdapter outlineAdapter;

	/// <summary>
	/// Stores the arguments without checking them; field must be non-null, because every read of
	/// the text format and of its nested parts dereferences it.
	/// </summary>
	internal TextFormatBinding(FormatTarget<TextFormatData> field, IEnumerable<TextFormatData> data,
		IShapeSource propertySource, QueueSource queueSource = null)
	{
		this.fieldAccessor = field;
		this.dataItems = data;
		this.propertySource = propertySource;
		this.queueSource = queueSource;
	}


	/// <summary>
	/// Starting point of every read: the fill, outline, dash and underline fill getters all begin
	/// here and use ?., so a null text format makes each of them return null.
	/// </summary>
	protected virtual TextFormatData GetTextFormat()
	{
		return this.fieldAccessor.Field;
	}

	/// <summary>
	/// Reached only through the FormatTarget&lt;TextFormatData&gt;.Field setter; nested parts are
	/// never written through here but as setter-plus-value changes via FormatApplier.
	/// </summary>
	protected virtual void SetTextFormat(TextFormatData value)
	{
		this.fieldAccessor.Field = value;
	}

	protected virtual IEnumerable<TextFormatData> GetDataItems()
	{
		return this.dataItems;
	}

	/// <summary>
	/// The text format series reports itself non-atomic, as does the outline series; the fill,
	/// outline fill, underline fill and dash series report atomic.
	/// </summary>
	private bool IsTextFormatDataAtomic()
	{
		return false;
	}

	/// <summary>
	/// Returns queueSource as IDataSink&lt;TextFormatData&gt; with no cast, so the result is null
	/// when no queue source was passed in.
	/// </summary>
	private IDataSink<TextFormatData> GetTextFormatQueue()
	{
		return this.queueSource;
	}

	/// <summary>
	/// Passes this binding as the TextFormatData series, so FormatApplier works against the same
	/// Field, Data and Queue this class exposes.
	/// </summary>
	protected virtual void NotifyTextFormatChanged(TextFormatData value)
	{
		FormatApplier.Apply<TextFormatData>(this, value);
	}

	/// <summary>
	/// Used by SetFill and SetOutline: for example, SetFill(f) becomes Apply(this,
	/// TextFormatData.FillSet, f), a change applied to the whole text format series.
	/// </summary>
	protected virtual void NotifyTextFormatChanged<TValue>(Action<TextFormatData, TValue> setter, TValue value)
	{
		FormatApplier.Apply<TextFormatData, TValue>(this, setter, value);
	}


	/// <summary>
	/// At the text level the binding itself is the IFillFormats; the underline and outline levels
	/// use their adapters instead.
	/// </summary>
	private IFillFormats GetFillFormats()
	{
		return this;
	}

	/// <summary>
	/// The ?? assignment builds the adapter only while the field is null and returns the cached one
	/// afterwards.
	/// </summary>
	private UnderlineAdapter GetUnderlineAdapter()
	{
		return this.underlineAdapter ?? (this.underlineAdapter = new UnderlineAdapter(this));
	}

	private IFillFormats GetUnderlineFillFormats()
	{
		return GetUnderlineAdapter();
	}

	/// <summary>
	/// The binding is its own IFormatOwner: its LineFormatData and dash series describe the outline
	/// of the current text format.
	/// </summary>
	private IFormatOwner GetFormatOwner()
	{
		return this;
	}


	/// <summary>
	/// Explicit implementations are reachable only through the interface type, which keeps the many
	/// same-named members of the different series apart.
	/// </summary>
	TextFormatData FormatTarget<TextFormatData>.Field
	{
		get { return GetTextFormat(); }
		set { SetTextFormat(value); }
	}

	IEnumerable<TextFormatData> IDataSeries<TextFormatData>.Data => GetDataItems();

	bool IDataSeries<TextFormatData>.IsDataAtomic => IsTextFormatDataAtomic();

	IDataSink<TextFormatData> IDataSeries<TextFormatData>.Queue => GetTextFormatQueue();

	/// <summary>
	/// Both SetData overloads lead back into FormatApplier with this binding as the series.
	/// </summary>
	void IDataSeries<TextFormatData>.SetData(TextFormatData value) => NotifyTextFormatChanged(value);

	void IDataSeries<TextFormatData>.SetData<TValue>(Action<TextFormatData, TValue> setter, TValue value) => NotifyTextFormatChanged<TValue>(setter, value);

	/// <summary>
	/// GetRunFormat yields the underline adapter, while GetParagraphFormat yields this binding as
	/// the outline owner.
	/// </summary>
	IFillFormats ITextFormatHolder.GetFillFormats() => GetFillFormats();

	IFillFormats ITextFormatHolder.GetRunFormat() => GetUnderlineFillFormats();

	IFormatOwner ITextFormatHolder.GetParagraphFormat() => GetFormatOwner();


	/// <summary>
	/// Returns null when there is no text format; otherwise the text format's Fill, which may
	/// itself be null.
	/// </summary>
	protected virtual FillDescriptor GetFill()
	{
		return GetTextFormat()?.Fill;
	}

	/// <summary>
	/// The fill is not stored directly but applied as a TextFormatData change, so it follows the
	/// same FormatApplier path as any other text format edit.
	/// </summary>
	protected virtual void SetFill(FillDescriptor fill)
	{
		NotifyTextFormatChanged<FillDescriptor>(TextFormatData.FillSet, fill);
	}

	private bool IsFillDataAtomic()
	{
		return true;
	}

	/// <summary>
	/// Also reused as the outline and underline fill queue, so none of the three fill levels
	/// reports a queue.
	/// </summary>
	private IDataSink<FillDescriptor> GetFillQueue()
	{
		return null;
	}

	/// <summary>
	/// Passes this as the series, so FormatApplier works on the text-level fill; the outline and
	/// underline versions pass their adapter instead.
	/// </summary>
	private void ApplyFill(FillDescriptor fill)
	{
		FormatApplier.Apply<FillDescriptor>(this, fill);
	}

	private TValue GetFillValue<TValue>(Func<FillDescriptor, TValue> getter)
	{
		return default(TValue);
	}

	private void ApplyFill<TValue>(Action<FillDescriptor, TValue> setter, TValue value)
	{
	}

	/// <summary>
	/// Color lookups are not resolved here; they go straight to the property source given at
	/// construction.
	/// </summary>
	private ColorChoice GetColor(BindingKey key)
	{
		return this.propertySource.GetColor(key);
	}

	private ColorChoice GetDefaultColor()
	{
		return this.propertySource.GetDefaultColor();
	}

	/// <summary>
	/// At the text level one object serves as all four typed fill series, so each of these getters
	/// returns this binding.
	/// </summary>
	private IDataSeries<SolidFillFormatData> GetSolidFillSeries()
	{
		return this;
	}

	private IDataSeries<PatternFillFormatData> GetPatternFillSeries()
	{
		return this;
	}

	private IDataSeries<GradientFillFormatData> GetGradientFillSeries()
	{
		return this;
	}

	private IDataSeries<PictureFillFormatData> GetPictureFillSeries()
	{
		return this;
	}

	/// <summary>
	/// Uses an as-cast, so asking for a fill type that differs from the stored one returns null
	/// instead of throwing; for example, a gradient fill read as SolidFillFormatData gives null.
	/// </summary>
	protected virtual TFillFormatData GetTypedFill<TFillFormatData>() where TFillFormatData : FillDescriptor
	{
		return GetFill() as TFillFormatData;
	}

	/// <summary>
	/// The typed setter only widens to FillDescriptor; the kind of fill stored depends on the value
	/// passed, not on the type argument.
	/// </summary>
	protected virtual void SetTypedFill<TFillFormatData>(TFillFormatData fill) where TFillFormatData : FillDescriptor
	{
		SetFill(fill);
	}

	/// <summary>
	/// Ignores its type argument: every typed fill series reports the same atomic flag as the
	/// untyped fill.
	/// </summary>
	private bool IsTypedFillDataAtomic<TFillFormatData>() where TFillFormatData : FillDescriptor
	{
		return IsFillDataAtomic();
	}

	/// <summary>
	/// GetFillQueue returns null, so this cast yields null for every fill type.
	/// </summary>
	private IDataSink<TFillFormatData> GetTypedFillQueue<TFillFormatData>() where TFillFormatData : FillDescriptor
	{
		return GetFillQueue() as IDataSink<TFillFormatData>;
	}


	/// <summary>
	/// Get and set both go through the virtual GetFill and SetFill, so an override of either
	/// affects this property too.
	/// </summary>
	FillDescriptor FormatTarget<FillDescriptor>.Field
	{
		get { return GetFill(); }
		set { SetFill(value); }
	}

	IEnumerable<FillDescriptor> IDataSeries<FillDescriptor>.Data => GetFillItems();

	bool IDataSeries<FillDescriptor>.IsDataAtomic => IsFillDataAtomic();

	IDataSink<FillDescriptor> IDataSeries<FillDescriptor>.Queue => GetFillQueue();

	void IDataSeries<FillDescriptor>.SetData(FillDescriptor value) => ApplyFill(value);

	void IDataSeries<FillDescriptor>.SetData<TValue>(Action<FillDescriptor, TValue> setter, TValue value) => ApplyFill<TValue>(setter, value);

	/// <summary>
	/// The binding exposes its property source's colors as its own IShapeSource, which the adapters
	/// repeat for their levels.
	/// </summary>
	ColorChoice IShapeSource.GetColor(BindingKey key) => GetColor(key);

	ColorChoice IShapeSource.GetDefaultColor() => GetDefaultColor();

	IDataSeries<SolidFillFormatData> IFillFormats.GetSolidFill() => GetSolidFillSeries();

	IDataSeries<PatternFillFormatData> IFillFormats.GetPatternFill() => GetPatternFillSeries();

	IDataSeries<GradientFillFormatData> IFillFormats.GetGradientFill() => GetGradientFillSeries();

	IDataSeries<PictureFillFormatData> IFillFormats.GetPictureFill() => GetPictureFillSeries();


	/// <summary>
	/// Writing a typed fill widens it to FillDescriptor and follows the same SetFill path as the
	/// untyped fill.
	/// </summary>
	SolidFillFormatData FormatTarget<SolidFillFormatData>.Field { set => SetTypedFill<SolidFillFormatData>(value); }
	bool IDataSeries<SolidFillFormatData>.IsDataAtomic => IsTypedFillDataAtomic<SolidFillFormatData>();

	void IDataSeries<SolidFillFormatData>.SetData(SolidFillFormatData value) => ApplyFill<SolidFillFormatData>(value);
	void IDataSeries<SolidFillFormatData>.SetData<TValue>(Action<SolidFillFormatData, TValue> setter, TValue value) => ApplyFill<SolidFillFormatData, TValue>(setter, value);


	/// <summary>
	/// The pattern, gradient and picture sections repeat the solid-fill wiring, with only the type
	/// argument changed.
	/// </summary>
	PatternFillFormatData FormatTarget<PatternFillFormatData>.Field { set => SetTypedFill<PatternFillFormatData>(value); }
	bool IDataSeries<PatternFillFormatData>.IsDataAtomic => IsTypedFillDataAtomic<PatternFillFormatData>();

	void IDataSeries<PatternFillFormatData>.SetData(PatternFillFormatData value) => ApplyFill<PatternFillFormatData>(value);
	void IDataSeries<PatternFillFormatData>.SetData<TValue>(Action<PatternFillFormatData, TValue> setter, TValue value) => ApplyFill<PatternFillFormatData, TValue>(setter, value);


	GradientFillFormatData FormatTarget<GradientFillFormatData>.Field { set => SetTypedFill<GradientFillFormatData>(value); }
	bool IDataSeries<GradientFillFormatData>.IsDataAtomic => IsTypedFillDataAtomic<GradientFillFormatData>();

	void IDataSeries<GradientFillFormatData>.SetData(GradientFillFormatData value) => ApplyFill<GradientFillFormatData>(value);
	void IDataSeries<GradientFillFormatData>.SetData<TValue>(Action<GradientFillFormatData, TValue> setter, TValue value) => ApplyFill<GradientFillFormatData, TValue>(setter, value);


	PictureFillFormatData FormatTarget<PictureFillFormatData>.Field { set => SetTypedFill<PictureFillFormatData>(value); }
	bool IDataSeries<PictureFillFormatData>.IsDataAtomic => IsTypedFillDataAtomic<PictureFillFormatData>();

	void IDataSeries<PictureFillFormatData>.SetData(PictureFillFormatData value) => ApplyFill<PictureFillFormatData>(value);
	void IDataSeries<PictureFillFormatData>.SetData<TValue>(Action<PictureFillFormatData, TValue> setter, TValue value) => ApplyFill<PictureFillFormatData, TValue>(setter, value);


	/// <summary>
	/// Null when either the text format or its outline is missing.
	/// </summary>
	protected virtual LineFormatData GetOutline()
	{
		return GetTextFormat()?.Outline;
	}

	/// <summary>
	/// The outline is written as a TextFormatData change through TextFormatData.OutlineSet, not
	/// onto a separate line format object.
	/// </summary>
	protected virtual void SetOutline(LineFormatData outline)
	{
		NotifyTextFormatChanged<LineFormatData>(TextFormatData.OutlineSet, outline);
	}

	private bool IsOutlineDataAtomic()
	{
		return false;
	}

	private IDataSink<LineFormatData> GetOutlineQueue()
	{
		return null;
	}

	/// <summary>
	/// Passes this as the LineFormatData series; SetDashes, SetDashType and SetOutlineFill make
	/// their changes against this same series.
	/// </summary>
	protected virtual void NotifyOutlineChanged(LineFormatData value)
	{
		FormatApplier.Apply<LineFormatData>(this, value);
	}

	protected virtual void NotifyOutlineChanged<TValue>(Action<LineFormatData, TValue> setter, TValue value)
	{
		FormatApplier.Apply<LineFormatData, TValue>(this, setter, value);
	}

	/// <summary>
	/// The ?? assignment builds the outline adapter once and returns the cached one on later calls.
	/// </summary>
	private OutlineAdapter GetOutlineAdapter()
	{
		return this.outlineAdapter ?? (this.outlineAdapter = new OutlineAdapter(this));
	}

	private IFillFormats GetOutlineFillFormats()
	{
		return GetOutlineAdapter();
	}

	/// <summary>
	/// The binding handles dash type reads and writes itself; there is no separate holder object.
	/// </summary>
	private IDashTypeHolder GetDashTypeHolder()
	{
		return this;
	}

	/// <summary>
	/// The two ?. steps make this null when the text format, or its outline, is missing.
	/// </summary>
	protected virtual DashList<SizeValue> GetDashes()
	{
		return GetOutline()?.Dashes;
	}

	/// <summary>
	/// Dashes are applied to the LineFormatData series with LineFormatData.DashesSet, so a dash
	/// change is an outline change, not a direct write to the dash series.
	/// </summary>
	protected virtual void SetDashes(DashList<SizeValue> dashes)
	{
		FormatApplier.Apply<LineFormatData, DashList<SizeValue>>(this, LineFormatData.DashesSet, dashes);
	}

	private bool IsDashesDataAtomic()
	{
		return true;
	}

	private IDataSink<DashList<SizeValue>> GetDashesQueue()
	{
		return null;
	}

	/// <summary>
	/// Gives the whole dash list to FormatApplier with this binding as the dash series.
	/// </summary>
	protected virtual void NotifyDashesChanged(DashList<SizeValue> value)
	{
		FormatApplier.Apply<DashList<SizeValue>>(this, value);
	}

	protected virtual void NotifyDashesChanged<TValue>(Action<DashList<SizeValue>, TValue> setter, TValue value)
	{
		FormatApplier.Apply<DashList<SizeValue>, TValue>(this, setter, value);
	}

	/// <summary>
	/// The dash type is written through the outline as well, with LineFormatData.DashTypeSet; no
	/// dash type value is kept here.
	/// </summary>
	protected virtual void SetDashType(DashType? dashType)
	{
		FormatApplier.Apply<LineFormatData, DashType?>(this, LineFormatData.DashTypeSet, dashType);
	}

	/// <summary>
	/// Null when there is no text format, no outline, or no outline fill.
	/// </summary>
	protected virtual FillDescriptor GetOutlineFill()
	{
		return GetOutline()?.Fill;
	}

	/// <summary>
	/// Outline fills with FillDataType Picture or Group are rejected with
	/// InvalidOperationException, whose message joins two StringTable labels around the fill type
	/// name. A null fill passes the check. Every outline fill write from the adapter, typed or not,
	/// reaches this check, whereas SetFill and SetUnderlineFill have none.
	/// </summary>
	protected virtual void SetOutlineFill(FillDescriptor fill)
	{
		if (fill != null && (fill.FillDataType == FillType.Picture || fill.FillDataType == FillType.Group))
			throw new InvalidOperationException(StringTable.GetLabel(-535512812) + fill.FillDataType + StringTable.GetLabel(-535512786));

		FormatApplier.Apply<LineFormatData, FillDescriptor>(this, LineFormatData.FillSet, fill);
	}

	private bool IsOutlineFillDataAtomic()
	{
		return true;
	}

	/// <summary>
	/// Reuses GetFillQueue, so the outline fill also reports no queue.
	/// </summary>
	private IDataSink<FillDescriptor> GetOutlineFillQueue()
	{
		return GetFillQueue();
	}

	/// <summary>
	/// Passes the outline adapter rather than this, so FormatApplier sees the outline fill series
	/// instead of the text-level fill series.
	/// </summary>
	private void ApplyOutlineFill(FillDescriptor fill)
	{
		FormatApplier.Apply<FillDescriptor>(GetOutlineAdapter(), fill);
	}

	private TValue GetOutlineFillValue<TValue>(Func<FillDescriptor, TValue> getter)
	{
		return default(TValue);
	}

	private void ApplyOutlineFill<TValue>(Action<FillDescriptor, TValue> setter, TValue value)
	{
	}

	/// <summary>
	/// Each outline typed series getter returns the cached adapter, so calling GetSolidFill on the
	/// adapter hands back that same adapter.
	/// </summary>
	private IDataSeries<SolidFillFormatData> GetOutlineSolidFillSeries()
	{
		return GetOutlineAdapter();
	}

	private IDataSeries<PatternFillFormatData> GetOutlinePatternFillSeries()
	{
		return GetOutlineAdapter();
	}

	private IDataSeries<GradientFillFormatData> GetOutlineGradientFillSeries()
	{
		return GetOutlineAdapter();
	}

	private IDataSeries<PictureFillFormatData> GetOutlinePictureFillSeries()
	{
		return GetOutlineAdapter();
	}

	/// <summary>
	/// The as-cast returns null when the outline fill is of a different type or absent.
	/// </summary>
	protected virtual TFillFormatData GetOutlineTypedFill<TFillFormatData>() where TFillFormatData : FillDescriptor
	{
		return GetOutlineFill() as TFillFormatData;
	}

	/// <summary>
	/// Goes through SetOutlineFill, so typed outline writes pass the same Picture and Group check.
	/// </summary>
	protected virtual void SetOutlineTypedFill<TFillFormatData>(TFillFormatData fill) where TFillFormatData : FillDescriptor
	{
		SetOutlineFill(fill);
	}

	private bool IsOutlineTypedFillDataAtomic<TFillFormatData>() where TFillFormatData : FillDescriptor
	{
		return IsOutlineFillDataAtomic();
	}

	private IDataSink<TFillFormatData> GetOutlineTypedFillQueue<TFillFormatData>() where TFillFormatData : FillDescriptor
	{
		// The outline fill queue is null, so this cast is null for every type argument.
		return GetOutlineFillQueue() as IDataSink<TFillFormatData>;
	}


	/// <summary>
	/// The getter is null without a text format or outline; the setter applies the whole line
	/// format through TextFormatData.OutlineSet.
	/// </summary>
	LineFormatData FormatTarget<LineFormatData>.Field
	{
		get { return GetOutline(); }
		set { SetOutline(value); }
	}

	IEnumerable<LineFormatData> IDataSeries<LineFormatData>.Data => GetOutlineItems();

	bool IDataSeries<LineFormatData>.IsDataAtomic => IsOutlineDataAtomic();

	IDataSink<LineFormatData> IDataSeries<LineFormatData>.Queue => GetOutlineQueue();

	void IDataSeries<LineFormatData>.SetData(LineFormatData value) => NotifyOutlineChanged(value);

	void IDataSeries<LineFormatData>.SetData<TValue>(Action<LineFormatData, TValue> setter, TValue value) => NotifyOutlineChanged<TValue>(setter, value);

	/// <summary>
	/// The paragraph-level owner hands out the outline adapter for fills and this binding for dash
	/// types.
	/// </summary>
	IFillFormats IFormatOwner.GetFillFormats() => GetOutlineFillFormats();

	IDashTypeHolder IFormatOwner.GetDashTypeHolder() => GetDashTypeHolder();


	/// <summary>
	/// Reads the outline's dash list; writes are turned into LineFormatData changes by SetDashes.
	/// </summary>
	DashList<SizeValue> FormatTarget<DashList<SizeValue>>.Field
	{
		get { return GetDashes(); }
		set { SetDashes(value); }
	}

	IEnumerable<DashList<SizeValue>> IDataSeries<DashList<SizeValue>>.Data => GetDashesItems();

	bool IDataSeries<DashList<SizeValue>>.IsDataAtomic => IsDashesDataAtomic();

	IDataSink<DashList<SizeValue>> IDataSeries<DashList<SizeValue>>.Queue => GetDashesQueue();

	void IDataSeries<DashList<SizeValue>>.SetData(DashList<SizeValue> value) => NotifyDashesChanged(value);

	void IDataSeries<DashList<SizeValue>>.SetData<TValue>(Action<DashList<SizeValue>, TValue> setter, TValue value) => NotifyDashesChanged<TValue>(setter, value);

	/// <summary>
	/// Writes go through SetDashType and so through LineFormatData.DashTypeSet on the outline
	/// series.
	/// </summary>
	DashType? IDashTypeHolder.GetDashType() => GetDashType();

	void IDashTypeHolder.SetDashType(DashType? dashType) => SetDashType(dashType);


	/// <summary>
	/// Null when there is no text format; otherwise the stored underline fill, which may be null.
	/// </summary>
	protected virtual FillDescriptor GetUnderlineFill()
	{
		return GetTextFormat()?.UnderlineFill;
	}

	/// <summary>
	/// Applied to the TextFormatData series with TextFormatData.UnderlineFillSet; unlike the
	/// outline fill, no fill type is rejected.
	/// </summary>
	protected virtual void SetUnderlineFill(FillDescriptor fill)
	{
		FormatApplier.Apply<TextFormatData, FillDescriptor>(this, TextFormatData.UnderlineFillSet, fill);
	}

	private bool IsUnderlineFillDataAtomic()
	{
		return true;
	}

	/// <summary>
	/// Reuses GetFillQueue, so the underline fill reports no queue.
	/// </summary>
	private IDataSink<FillDescriptor> GetUnderlineFillQueue()
	{
		return GetFillQueue();
	}

	/// <summary>
	/// Passes the underline adapter, so FormatApplier works on the underline fill series rather
	/// than the text-level fill.
	/// </summary>
	private void ApplyUnderlineFill(FillDescriptor fill)
	{
		FormatApplier.Apply<FillDescriptor>(GetUnderlineAdapter(), fill);
	}

	private TValue GetUnderlineFillValue<TValue>(Func<FillDescriptor, TValue> getter)
	{
		return default(TValue);
	}

	private void ApplyUnderlineFill<TValue>(Action<FillDescriptor, TValue> setter, TValue value)
	{
	}

	/// <summary>
	/// Every underline typed series getter returns the one cached adapter, which implements all
	/// four typed series.
	/// </summary>
	private IDataSeries<SolidFillFormatData> GetUnderlineSolidFillSeries()
	{
		return GetUnderlineAdapter();
	}

	private IDataSeries<PatternFillFormatData> GetUnderlinePatternFillSeries()
	{
		return GetUnderlineAdapter();
	}

	private IDataSeries<GradientFillFormatData> GetUnderlineGradientFillSeries()
	{
		return GetUnderlineAdapter();
	}

	private IDataSeries<PictureFillFormatData> GetUnderlinePictureFillSeries()
	{
		return GetUnderlineAdapter();
	}

	/// <summary>
	/// The as-cast returns null when the stored underline fill is of another type or missing.
	/// </summary>
	protected virtual TFillFormatData GetUnderlineTypedFill<TFillFormatData>() where TFillFormatData : FillDescriptor
	{
		return GetUnderlineFill() as TFillFormatData;
	}

	/// <summary>
	/// Typed underline writes go through SetUnderlineFill and so through
	/// TextFormatData.UnderlineFillSet.
	/// </summary>
	protected virtual void SetUnderlineTypedFill<TFillFormatData>(TFillFormatData fill) where TFillFormatData : FillDescriptor
	{
		SetUnderlineFill(fill);
	}

	private bool IsUnderlineTypedFillDataAtomic<TFillFormatData>() where TFillFormatData : FillDescriptor
	{
		return IsUnderlineFillDataAtomic();
	}

	/// <summary>
	/// The underline fill queue is null, so this cast is null for every type argument.
	/// </summary>
	private IDataSink<TFillFormatData> GetUnderlineTypedFillQueue<TFillFormatData>() where TFillFormatData : FillDescriptor
	{
		return GetUnderlineFillQueue() as IDataSink<TFillFormatData>;
	}

	/// <summary>
	/// Passes GetDefaultUnderlineFill as a callback to data.GetUnderlineFill; data must be
	/// non-null, because the call is made on it directly.
	/// </summary>
	private FillDescriptor ResolveUnderlineFill(TextFormatData data)
	{
		return data.GetUnderlineFill(GetDefaultUnderlineFill);
	}


	private sealed partial class UnderlineAdapter : IFillFormats, IDataSeries<FillDescriptor>, FormatTarget<FillDescriptor>, IShapeSource,
		IDataSeries<SolidFillFormatData>, FormatTarget<SolidFillFormatData>,
		IDataSeries<PatternFillFormatData>, FormatTarget<PatternFillFormatData>,
		IDataSeries<GradientFillFormatData>, FormatTarget<GradientFillFormatData>,
		IDataSeries<PictureFillFormatData>, FormatTarget<PictureFillFormatData>
	{
		/// <summary>
		/// The adapter's only state; every read and write lands on the owner's text format through
		/// the owner's underline methods.
		/// </summary>
		private readonly TextFormatBinding owner;

		/// <summary>
		/// Built by the owner's GetUnderlineAdapter, which caches the instance.
		/// </summary>
		internal UnderlineAdapter(TextFormatBinding owner)
		{
			this.owner = owner;
		}


		/// <summary>
		/// Maps the generic fill target onto the underline fill, so code written for any
		/// IFillFormats edits the underline when given this adapter.
		/// </summary>
		FillDescriptor FormatTarget<FillDescriptor>.Field
		{
			get { return this.owner.GetUnderlineFill(); }
			set { this.owner.SetUnderlineFill(value); }
		}

		/// <summary>
		/// Data, atomic flag and queue all come from the owner's underline-specific methods.
		/// </summary>
		IEnumerable<FillDescriptor> IDataSeries<FillDescriptor>.Data => this.owner.GetUnderlineFillItems();

		bool IDataSeries<FillDescriptor>.IsDataAtomic => this.owner.IsUnderlineFillDataAtomic();

		IDataSink<FillDescriptor> IDataSeries<FillDescriptor>.Queue => this.owner.GetUnderlineFillQueue();

		/// <summary>
		/// Both SetData overloads go back to the owner, which applies the change with this adapter
		/// as the series.
		/// </summary>
		void IDataSeries<FillDescriptor>.SetData(FillDescriptor value) => this.owner.ApplyUnderlineFill(value);

		void IDataSeries<FillDescriptor>.SetData<TValue>(Action<FillDescriptor, TValue> setter, TValue value) => this.owner.ApplyUnderlineFill<TValue>(setter, value);

		/// <summary>
		/// Colors are the same as at the text level: the owner forwards them to its property
		/// source.
		/// </summary>
		ColorChoice IShapeSource.GetColor(BindingKey key) => this.owner.GetColor(key);

		ColorChoice IShapeSource.GetDefaultColor() => this.owner.GetDefaultColor();

		/// <summary>
		/// These return the owner's cached underline adapter, which is this same instance.
		/// </summary>
		IDataSeries<SolidFillFormatData> IFillFormats.GetSolidFill() => this.owner.GetUnderlineSolidFillSeries();

		IDataSeries<PatternFillFormatData> IFillFormats.GetPatternFill() => this.owner.GetUnderlinePatternFillSeries();

		IDataSeries<GradientFillFormatData> IFillFormats.GetGradientFill() => this.owner.GetUnderlineGradientFillSeries();

		IDataSeries<PictureFillFormatData> IFillFormats.GetPictureFill() => this.owner.GetUnderlinePictureFillSeries();


		/// <summary>
		/// Every typed underline write widens to FillDescriptor and ends in the owner's
		/// SetUnderlineFill.
		/// </summary>
		SolidFillFormatData FormatTarget<SolidFillFormatData>.Field { set => this.owner.SetUnderlineTypedFill<SolidFillFormatData>(value); }
		bool IDataSeries<SolidFillFormatData>.IsDataAtomic => this.owner.IsUnderlineTypedFillDataAtomic<SolidFillFormatData>();

		void IDataSeries<SolidFillFormatData>.SetData(SolidFillFormatData value) => this.owner.ApplyUnderlineFill<SolidFillFormatData>(value);
		void IDataSeries<SolidFillFormatData>.SetData<TValue>(Action<SolidFillFormatData, TValue> setter, TValue value) => this.owner.ApplyUnderlineFill<SolidFillFormatData, TValue>(setter, value);


		PatternFillFormatData FormatTarget<PatternFillFormatData>.Field { set => this.owner.SetUnderlineTypedFill<PatternFillFormatData>(value); }
		bool IDataSeries<PatternFillFormatData>.IsDataAtomic => this.owner.IsUnderlineTypedFillDataAtomic<PatternFillFormatData>();

		void IDataSeries<PatternFillFormatData>.SetData(PatternFillFormatData value) => this.owner.ApplyUnderlineFill<PatternFillFormatData>(value);
		void IDataSeries<PatternFillFormatData>.SetData<TValue>(Action<PatternFillFormatData, TValue> setter, TValue value) => this.owner.ApplyUnderlineFill<PatternFillFormatData, TValue>(setter, value);


		GradientFillFormatData FormatTarget<GradientFillFormatData>.Field { set => this.owner.SetUnderlineTypedFill<GradientFillFormatData>(value); }
		bool IDataSeries<GradientFillFormatData>.IsDataAtomic => this.owner.IsUnderlineTypedFillDataAtomic<GradientFillFormatData>();

		void IDataSeries<GradientFillFormatData>.SetData(GradientFillFormatData value) => this.owner.ApplyUnderlineFill<GradientFillFormatData>(value);
		void IDataSeries<GradientFillFormatData>.SetData<TValue>(Action<GradientFillFormatData, TValue> setter, TValue value) => this.owner.ApplyUnderlineFill<GradientFillFormatData, TValue>(setter, value);


		PictureFillFormatData FormatTarget<PictureFillFormatData>.Field { set => this.owner.SetUnderlineTypedFill<PictureFillFormatData>(value); }
		bool IDataSeries<PictureFillFormatData>.IsDataAtomic => this.owner.IsUnderlineTypedFillDataAtomic<PictureFillFormatData>();

		void IDataSeries<PictureFillFormatData>.SetData(PictureFillFormatData value) => this.owner.ApplyUnderlineFill<PictureFillFormatData>(value);
		void IDataSeries<PictureFillFormatData>.SetData<TValue>(Action<PictureFillFormatData, TValue> setter, TValue value) => this.owner.ApplyUnderlineFill<PictureFillFormatData, TValue>(setter, value);
	}


	private sealed partial class OutlineAdapter : IFillFormats, IDataSeries<FillDescriptor>, FormatTarget<FillDescriptor>, IShapeSource,
		IDataSeries<SolidFillFormatData>, FormatTarget<SolidFillFormatData>,
		IDataSeries<PatternFillFormatData>, FormatTarget<PatternFillFormatData>,
		IDataSeries<GradientFillFormatData>, FormatTarget<GradientFillFormatData>,
		IDataSeries<PictureFillFormatData>, FormatTarget<PictureFillFormatData>
	{
		/// <summary>
		/// The adapter's only state; all outline fill reads and writes go through the owner's
		/// outline methods.
		/// </summary>
		private readonly TextFormatBinding owner;

		/// <summary>
		/// Built by the owner's GetOutlineAdapter, which caches the instance.
		/// </summary>
		internal OutlineAdapter(TextFormatBinding owner)
		{
			this.owner = owner;
		}


		/// <summary>
		/// The setter ends in SetOutlineFill, so Picture and Group fills are rejected here too.
		/// </summary>
		FillDescriptor FormatTarget<FillDescriptor>.Field
		{
			get { return this.owner.GetOutlineFill(); }
			set { this.owner.SetOutlineFill(value); }
		}

		/// <summary>
		/// Data, atomic flag and queue come from the owner's outline fill methods.
		/// </summary>
		IEnumerable<FillDescriptor> IDataSeries<FillDescriptor>.Data => this.owner.GetOutlineFillItems();

		bool IDataSeries<FillDescriptor>.IsDataAtomic => this.owner.IsOutlineFillDataAtomic();

		IDataSink<FillDescriptor> IDataSeries<FillDescriptor>.Queue => this.owner.GetOutlineFillQueue();

		/// <summary>
		/// Both SetData overloads return to the owner, which passes this adapter to FormatApplier
		/// as the outline fill series.
		/// </summary>
		void IDataSeries<FillDescriptor>.SetData(FillDescriptor value) => this.owner.ApplyOutlineFill(value);

		void IDataSeries<FillDescriptor>.SetData<TValue>(Action<FillDescriptor, TValue> setter, TValue value) => this.owner.ApplyOutlineFill<TValue>(setter, value);

		/// <summary>
		/// Colors are shared with the text level through the owner's property source.
		/// </summary>
		ColorChoice IShapeSource.GetColor(BindingKey key) => this.owner.GetColor(key);

		ColorChoice IShapeSource.GetDefaultColor() => this.owner.GetDefaultColor();

		/// <summary>
		/// These return the owner's cached outline adapter, which is this same instance.
		/// </summary>
		IDataSeries<SolidFillFormatData> IFillFormats.GetSolidFill() => this.owner.GetOutlineSolidFillSeries();

		IDataSeries<PatternFillFormatData> IFillFormats.GetPatternFill() => this.owner.GetOutlinePatternFillSeries();

		IDataSeries<GradientFillFormatData> IFillFormats.GetGradientFill() => this.owner.GetOutlineGradientFillSeries();

		IDataSeries<PictureFillFormatData> IFillFormats.GetPictureFill() => this.owner.GetOutlinePictureFillSeries();


		/// <summary>
		/// Typed outline writes go through SetOutlineTypedFill into SetOutlineFill and its
		/// FillDataType check.
		/// </summary>
		SolidFillFormatData FormatTarget<SolidFillFormatData>.Field { set => this.owner.SetOutlineTypedFill<SolidFillFormatData>(value); }
		bool IDataSeries<SolidFillFormatData>.IsDataAtomic => this.owner.IsOutlineTypedFillDataAtomic<SolidFillFormatData>();

		void IDataSeries<SolidFillFormatData>.SetData(SolidFillFormatData value) => this.owner.ApplyOutlineFill<SolidFillFormatData>(value);
		void IDataSeries<SolidFillFormatData>.SetData<TValue>(Action<SolidFillFormatData, TValue> setter, TValue value) => this.owner.ApplyOutlineFill<SolidFillFormatData, TValue>(setter, value);


		PatternFillFormatData FormatTarget<PatternFillFormatData>.Field { set => this.owner.SetOutlineTypedFill<PatternFillFormatData>(value); }
		bool IDataSeries<PatternFillFormatData>.IsDataAtomic => this.owner.IsOutlineTypedFillDataAtomic<PatternFillFormatData>();

		void IDataSeries<PatternFillFormatData>.SetData(PatternFillFormatData value) => this.owner.ApplyOutlineFill<PatternFillFormatData>(value);
		void IDataSeries<PatternFillFormatData>.SetData<TValue>(Action<PatternFillFormatData, TValue> setter, TValue value) => this.owner.ApplyOutlineFill<PatternFillFormatData, TValue>(setter, value);


		GradientFillFormatData FormatTarget<GradientFillFormatData>.Field { set => this.owner.SetOutlineTypedFill<GradientFillFormatData>(value); }
		bool IDataSeries<GradientFillFormatData>.IsDataAtomic => this.owner.IsOutlineTypedFillDataAtomic<GradientFillFormatData>();

		void IDataSeries<GradientFillFormatData>.SetData(GradientFillFormatData value) => this.owner.ApplyOutlineFill<GradientFillFormatData>(value);
		void IDataSeries<GradientFillFormatData>.SetData<TValue>(Action<GradientFillFormatData, TValue> setter, TValue value) => this.owner.ApplyOutlineFill<GradientFillFormatData, TValue>(setter, value);


		/// <summary>
		/// A picture fill written here still passes through SetOutlineFill's FillDataType check
		/// before it is applied.
		/// </summary>
		PictureFillFormatData FormatTarget<PictureFillFormatData>.Field { set => this.owner.SetOutlineTypedFill<PictureFillFormatData>(value); }
		bool IDataSeries<PictureFillFormatData>.IsDataAtomic => this.owner.IsOutlineTypedFillDataAtomic<PictureFillFormatData>();

		void IDataSeries<PictureFillFormatData>.SetData(PictureFillFormatData value) => this.owner.ApplyOutlineFill<PictureFillFormatData>(value);
		void IDataSeries<PictureFillFormatData>.SetData<TValue>(Action<PictureFillFormatData, TValue> setter, TValue value) => this.owner.ApplyOutlineFill<PictureFillFormatData, TValue>(setter, value);
	}
}
