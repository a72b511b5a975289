using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Pdf.Objects;

/// <summary>
/// Represents an indirect PDF object. Any object in a PDF file may be labeled as an indirect object.
/// </summary>
[DebuggerTypeProxy(typeof(PdfIndirectObjectDebugView))]
public sealed class PdfIndirectObject : PdfBasicContainer
{
	/// <summary>
	/// A null directValue means the content is not loaded yet; the Value getter loads it on demand.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfBasicObject? directValue;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal IndirectObjectCollection? collection;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private XrefEntry2? xref;
	/// <summary>
	/// -1 means no cached index; zero or more is a cached index; int.MinValue is the marker from
	/// SetCacheState, which IsPlaceholder excludes.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _streamNumber = -1;

	internal PdfIndirectObject()
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal XrefEntry2? Xref
	{
		get => xref;
		private set => xref = value;
	}

	/// <summary>
	/// Creates an indirect object containing a <c>null</c> value.
	/// </summary>
	public static PdfIndirectObject Create()
	{
		// Wraps the shared Null singleton.
		return Create(Null);
	}
	/// <summary>
	/// Creates an indirect object containing the specified value.
	/// </summary>
	/// <param name="value">The referenced direct value.</param>
	/// <exception cref="ArgumentException"><paramref name="value"/> is an indirect object.</exception>
	public static PdfIndirectObject Create(PdfBasicObject? value)
	{
		var indirect = new PdfIndirectObject();
		// Unlike the Value setter, this skips CheckWritable and IncrementRefCount.
		indirect.SetContentInternal(value);
		return indirect;
	}

	/// <summary>
	/// Returns the type of this PDF object.
	/// </summary>
	public override PdfBasicObjectType ObjectType => PdfBasicObjectType.IndirectObject;
	internal override bool IsDirect() => false;
	internal override bool IsIndirect() => true;
	/// <summary>
	/// Gets the unique indirect object identifier of an indirect object.
	/// </summary>
	public PdfIndirectObjectIdentifier Id => Xref?.ToIdentifier() ?? PdfIndirectObjectIdentifier.Undefined;

	internal bool HasNoXref() => Xref is null;
	internal bool HasContent() => directValue is not null;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfBasicObject? Content => directValue;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal override PdfBasicContainer? Parent
	{
		get => base.Parent;
		private protected set
		{
			base.Parent = value;

			// When the parent changes, a container value is passed to PropagateDictionary so its
			// subtree follows the new parent.
			if (directValue?.IsContainer() ?? false)
				PropagateDictionary((PdfBasicContainer)directValue);
		}
	}
	/// <summary>
	/// Gets or sets the referenced direct value.
	/// </summary>
	/// <exception cref="ArgumentException"><paramref name="value"/> is an indirect object.</exception>
	public PdfBasicObject Value
	{
		get
		{
			// An unloaded object must belong to a document's object table, because EnsureLoaded
			// uses Store without a null check.
			EnsureLoaded();

			return directValue!;
		}
		set
		{
			// Validation runs first: AddChild throws on an indirect value before the old content
			// is detached, so a rejected value leaves the current content intact.
			CheckWritable();
			AddChild(value);

			if (directValue is not null)
			{
				// A replaced stream is detached without keeping its data, and a replaced container
				// loses its parent link.
				DetachStream(false);

				ClearParentIfContainer(directValue);
			}

			directValue = value;

			// Add as parent.
			SetParentIfContainer(value);

			// The reference count is incremented on every assignment, including reassigning the
			// same value.
			IncrementRefCount();
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal override string DebuggerDisplayValue => Id.ToString() + (directValue is not null ? ResourceStrings.ResolveString(1898437289) + directValue.DebuggerDisplayValue : string.Empty);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal IndirectObjectTable? Store => ContainingDictionary?.Owner?.ObjectTable;

	internal int GetCachedIndex()
	{
		// Streams and objects with a generation number above zero always give 0. Otherwise the
		// cached index is used, or else the chained-object count of the object stream named by the
		// xref, and 0 when there is none.
		if (directValue?.ObjectType == PdfBasicObjectType.Stream || Id.GenerationNumber > 0)
			return 0;
		else if (HasCachedIndex())
			return _streamNumber;
		else
		{
			var itemIndex = Xref?.GetStreamObjectNumber() ?? -1;
			var item = itemIndex >= 0 ? Xref!.ReferencedObject.GetObjectStreams()[itemIndex] : null;
			return item?.CountChainedObjects() ?? 0;
		}
	}
	internal void SetCachedIndex(int number)
	{
		_streamNumber = number;
	}
	internal bool HasCachedIndex() => _streamNumber >= 0;
	/// <summary>
	/// True when the index resolves to 0, unless SetCacheState set the int.MinValue marker.
	/// </summary>
	internal bool IsPlaceholder() => _streamNumber != int.MinValue && GetCachedIndex() == 0;
	/// <summary>
	/// true marks only when no index is cached; false also replaces a cached 0. For example, 0
	/// stays 0 with true but becomes int.MinValue with false, while 5 stays 5 either way.
	/// </summary>
	internal void SetCacheState(bool value)
	{
		if (value)
		{
			if (_streamNumber < 0)
				_streamNumber = int.MinValue;
		}
		else
		{
			if (_streamNumber <= 0)
				_streamNumber = int.MinValue;
		}
	}
	internal void SetXref(XrefEntry2? entry)
	{
		// Clearing keeps stream data. If no index is cached, it is computed from the old entry
		// before that entry is dropped; Xref must then be non-null.
		if (entry is null)
		{
			DetachStream(true);

			if (!HasCachedIndex() && !Xref!.HasNoObject())
			{
				var itemIndex = Xref.GetStreamObjectNumber();

				ObjectStreamDictionary? item;
				if (itemIndex >= 0 && (item = Xref.ReferencedObject.GetObjectStreams()[itemIndex]) is not null)
				{
					_streamNumber = item.CountChainedObjects();
				}
				else
				{
					ClearCachedIndex();
				}
			}
		}
		else if (!entry.HasNoObject())
		{
			// A new entry that holds an object invalidates the cached index; an entry without one
			// keeps it.
			ClearCachedIndex();
		}

		// Assigned last, because the branches above still read the previous entry.
		Xref = entry;
	}
	internal void ClearCachedIndex()
	{
		_streamNumber = -1;
	}
	internal void EnsureLoaded()
	{
		if (directValue is null)
			Store!.Document.LoadObject(this);
	}
	private void DetachStream(bool keepData)
	{
		var value = directValue;
		if (value is not null && value.ObjectType == PdfBasicObjectType.Stream)
		{
			var stream = (PdfStream)value;
			stream.Storage.Detach(stream, keepData);
		}
	}
	internal void SetContentInternal(PdfBasicObject? value)
	{
		AddChild(value);
		directValue = value;
		SetParentIfContainer(value);
	}
	private protected override void AddChild([NotNull] PdfBasicObject? value)
	{
		base.AddChild(value);

		// Indirect objects cannot nest, so an indirect value is rejected after the base checks.
		if (value.IsIndirect())
			throw new ArgumentException(ResourceStrings.ResolveString(1898128605), ResourceStrings.ResolveString(1898128644));
	}
	private protected override IEnumerator<PdfBasicObject?> EnumerateChildren(bool readValue)
	{
		// With readValue true the content is loaded first; otherwise nothing is yielded while the
		// object is unloaded.
		if (readValue)
			yield return Value;
		else if (directValue is not null)
			yield return directValue;
	}
	/// <summary>
	/// Creates a new indirect object that is a deep copy of the current indirect object.
	/// </summary>
	/// <param name="indirectObjectClone">The indirect object clone method.</param>
	/// <exception cref="ArgumentNullException"><paramref name="indirectObjectClone"/> is <see langword="null"/>.</exception>
	/// <returns>A new indirect object that is a copy of this instance.</returns>
	public PdfIndirectObject Clone(Func<PdfIndirectObject, PdfBasicObject?> indirectObjectClone)
	{
		Guard.ThrowIfNull(indirectObjectClone, ResourceStrings.ResolveString(1898128703));

		PdfIndirectObject clone = new();
		clone.CloneInto(this, indirectObjectClone);
		return clone;
	}

	internal void CloneInto(PdfIndirectObject other, Func<PdfIndirectObject, PdfBasicObject?> indirectObjectClone)
	{
		// Reading other.Value loads the source. A positive cached index is remapped when the clone
		// delegate's target implements IIndexMapper.
		var number = other.GetCachedIndex();
		if (number > 0 && indirectObjectClone.Target is IIndexMapper mapper)
			number = mapper.MapColorIndex(number);
		_streamNumber = number;

		SetContentInternal(CloneObject(other.Value, indirectObjectClone));
	}
	/// <summary>
	/// Creates a new indirect object that is a deep copy of the current indirect object.
	/// </summary>
	/// <param name="shallowIndirect">Specifies to clone nested indirect objects as indirect or as direct dictionaries and arrays.</param>
	/// <returns>A new indirect object that is a copy of this instance.</returns>
	public PdfIndirectObject Clone(bool shallowIndirect)
	{
		// With true, the identity delegate keeps references to the same nested indirect objects;
		// with false, CreateIndirectCloneFunc supplies the cloning.
		return Clone(shallowIndirect ? static value => value : PdfBasicContainer.CreateIndirectCloneFunc());
	}
	private protected override PdfBasicContainer CloneCore(Func<PdfIndirectObject, PdfBasicObject?> indirectObjectClone)
	{
		return Clone(indirectObjectClone);
	}
	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	/// <returns>A string that represents the current object.</returns>
	public override string ToString() => directValue?.ToString() ?? string.Empty;
}
