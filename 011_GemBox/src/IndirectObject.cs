/*
 * Holds one PDF value behind an indirect reference, loading it through the owning document's
 * resolver while no value is present. Its container index entry supplies the flags, and a null
 * container marks the object detached. The offset field uses -1 for none, and uses int.MinValue,
 * set by UpdateLengthState, as a second absent state. Mapping builds a new object from this one's
 * resolved value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

[System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Pdf.Objects.PdfIndirectObjectDebugView))]
internal sealed class IndirectObject : DataNode2
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	PdfValue? value;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal OwnedItemSet? owner;

	/// <summary>
	/// -1 means no stored offset; HasOffset is true only for values of zero or more.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	int offset = -1;

	internal IndirectObject()
	{
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal IndexEntry? Container { get; private set; }

	public static IndirectObject Create() => Create(PdfValue.CreateNull());

	public static IndirectObject Create(PdfValue value)
	{
		var result = new IndirectObject();
		result.InitializeValue(value);
		return result;
	}

	public override ValueKind GetObjectKind() => ValueKind.IndirectObject;

	internal override bool IsDirectValue() => false;

	internal override bool IsIndirectObject() => true;

	public ColumnIndex GetFlags() => Container?.GetFlags() ?? ColumnIndex.None;

	internal bool IsDetached() => Container == null;

	internal bool HasValue() => value != null;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal PdfValue? Value => value;

	internal override DataNode2? Parent
	{
		get => base.Parent;
		// Whenever the parent changes, a node value is passed again to AssignDictionaryOwner so it
		// follows this object.
		private protected set
		{
			base.Parent = value;

			if (this.value?.IsNode() ?? false)
				AssignDictionaryOwner((DataNode2)this.value);
		}
	}

	/// <summary>
	/// Resolves first, so the result is non-null only if the resolver has set the value.
	/// </summary>
	public PdfValue GetValue()
	{
		EnsureResolved();
		return value!;
	}

	/// <summary>
	/// The checks run before any change, so a rejected value leaves the old one attached; the old
	/// stream payload is detached without unwrapping before the old value is released.
	/// </summary>
	public void SetValue(PdfValue value)
	{
		ThrowIfReadOnly();
		ValidateValue(value);

		if (this.value != null)
		{
			DetachStream(unwrap: false);
			DetachFrom(this.value);
		}

		this.value = value;
		AttachTo(value);
		IncrementDepth();
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal override string DebuggerDisplayValue => GetFlags().ToString() + (value != null ? StringTable.Get(-1060707010) + value.DebuggerDisplayValue : string.Empty);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal Document4? Document => OwningDictionary?.Reader?.Document;

	/// <summary>
	/// Example: a non-stream with no stored offset whose container points at stream object 2
	/// returns that object's GetXrefSize(); an offset of int.MinValue also reaches this fallback.
	/// </summary>
	internal int GetOffset()
	{
		if (value?.GetObjectKind() == ValueKind.Stream || GetFlags().GetSize() > 0)
			return 0;

		if (HasOffset())
			return offset;

		var id = Container?.GetObjectStreamIndex() ?? -1;
		if (id >= 0 && Container!.Section.GetStreamObjects()[id] is { } streamObject)
			return streamObject.GetXrefSize();

		return 0;
	}

	internal void SetOffset(int offset) => this.offset = offset;

	internal bool HasOffset() => offset >= 0;

	internal bool HasZeroOffset() => offset != int.MinValue && GetOffset() == 0;

	/// <summary>
	/// With true, only a negative offset becomes int.MinValue; with false, zero does too. Offset 0
	/// stays 0 for true but becomes int.MinValue for false, and positive offsets never change.
	/// </summary>
	internal void UpdateLengthState(bool value)
	{
		if (value)
		{
			if (offset < 0)
				offset = int.MinValue;
		}
		else
		{
			if (offset <= 0)
				offset = int.MinValue;
		}
	}

	/// <summary>
	/// Container is replaced last because the clearing branch reads the old one: it needs a
	/// previous container and, lacking a stored offset, copies the xref size from that container's
	/// stream object.
	/// </summary>
	internal void SetContainer(IndexEntry? container)
	{
		if (container == null)
		{
			DetachStream(unwrap: true);
			if (!HasOffset() && !Container!.IsDetached())
			{
				var id = Container.GetObjectStreamIndex();

				if (id >= 0 && Container.Section.GetStreamObjects()[id] is { } streamObject)
					offset = streamObject.GetXrefSize();
				else
					ClearOffset();
			}
		}
		else if (!container.IsDetached())
			ClearOffset();

		Container = container;
	}

	internal void ClearOffset() => offset = -1;

	internal void EnsureResolved()
	{
		if (value == null)
			Document!.Resolver.Resolve(this);
	}

	void DetachStream(bool unwrap)
	{
		var current = value;

		if (current != null && current.GetObjectKind() == ValueKind.Stream)
		{
			var stream = (PdfStream)current;
			stream.Payload.Detach(stream, unwrap);
		}
	}

	internal void InitializeValue(PdfValue value)
	{
		ValidateValue(value);
		this.value = value;
		AttachTo(value);
	}

	private protected override void ValidateValue([NotNull] PdfValue value)
	{
		base.ValidateValue(value);

		if (value.IsIndirectObject())
			throw new ArgumentException(StringTable.Get(-1061133879), StringTable.Get(-1061134064));
	}

	/// <summary>
	/// Yields at most one entry; without resolveFirst, an unresolved object yields none.
	/// </summary>
	private protected override IEnumerator<PdfValue> EnumerateEntries(bool resolveFirst)
	{
		if (resolveFirst)
			yield return GetValue();
		else if (value != null)
			yield return value;
	}

	public IndirectObject MapValue(Func<IndirectObject, PdfValue> handler)
	{
		Guard2.ThrowIfNull(handler, StringTable.Get(-1061133973));

		var result = new IndirectObject();
		result.InitializeMapped(this, handler);
		return result;
	}

	/// <summary>
	/// A positive offset is remapped when the handler's target is a DeepCloneContext; GetValue
	/// resolves the source first.
	/// </summary>
	internal void InitializeMapped(IndirectObject other, Func<IndirectObject, PdfValue> handler)
	{
		var otherOffset = other.GetOffset();
		if (otherOffset > 0 && handler.Target is DeepCloneContext context)
			otherOffset = context.MapOffset(otherOffset);

		offset = otherOffset;
		InitializeValue(MapValue(other.GetValue(), handler));
	}

	/// <summary>
	/// Sharing uses an identity handler, so the copy keeps the original references.
	/// </summary>
	public IndirectObject MapValue(bool shareReferences)
	{
		Func<IndirectObject, PdfValue> handler;
		if (!shareReferences)
			handler = DataNode2.CreateMemoizer();
		else
			handler = item => item;

		return MapValue(handler);
	}

	private protected override DataNode2 CloneCore(Func<IndirectObject, PdfValue> handler) => MapValue(handler);

	public override string ToString() => value?.ToString() ?? string.Empty;
}
