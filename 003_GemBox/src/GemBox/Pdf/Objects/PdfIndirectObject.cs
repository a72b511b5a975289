using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects.IO;

namespace GemBox.Pdf.Objects;

/// <summary>
/// Represents an indirect object within the PDF document.
/// </summary>
[DebuggerTypeProxy(typeof(PdfIndirectObjectDebugView))]
internal sealed class PdfIndirectObject : PdfBasicContainer
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfBasicObject value;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfMarkedObjectCollection markedParent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int collectionId = -1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfFileObjectIdentifier FileObjectId { get; private set; }

	#region Constructor

	public static PdfIndirectObject Create()
	{
		return Create(PdfBasicObject.Null);
	}

	public static PdfIndirectObject Create(PdfBasicObject value)
	{
		var indirectObject = new PdfIndirectObject();
		indirectObject.SetInitialValue(value);
		return indirectObject;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfIndirectObject"/> class.
	/// It is used internally.
	/// </summary>
	internal PdfIndirectObject()
	{
	}

	#endregion

	#region Properties

	public override PdfBasicObjectType ObjectType => PdfBasicObjectType.IndirectObject;

	internal override bool IsDirect => false;

	internal override bool IsIndirect => true;

	/// <summary>
	/// New objects without a file identifier report Undefined, which is 0 0.
	/// </summary>
	public PdfIndirectObjectIdentifier Id => FileObjectId?.Id ?? PdfIndirectObjectIdentifier.Undefined;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool IsNew => FileObjectId == null;

	/// <summary>
	/// A null value means the content has not been loaded from the file yet; reading it is deferred
	/// to ReadValue.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool IsRead => value != null;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfBasicObject ValueOrNull => value;

	internal override PdfBasicContainer Parent
	{
		get => base.Parent;
		private protected set
		{
			// The base parent is set first, so contained indirect objects can be verified against
			// the updated parent.
			base.Parent = value;
			// Set Parent to contained indirect objects.
			if (this.value?.IsContainer == true)
				VerifyOrSetTopmostIndirectDescendantsParent((PdfBasicContainer)this.value);
		}
	}

	/// <summary>
	/// Gets or sets the basic object located in the current indirect object.
	/// </summary>
	/// <value>
	/// The PDF basic object located in the current indirect object.
	/// </value>
	public PdfBasicObject Value
	{
		get
		{
			ReadValue();
			return value;
		}
		set
		{
			// The new value is verified before the old one is detached, so a rejected value leaves
			// the current value untouched.
			VerifyIsReadOnly();
			VerifyAttachItem(value);

			if (this.value != null)
			{
				// Read and detach the previous value.
				ReadStreamValueData();
				DetachItem(this.value);
			}

			this.value = value;
			AttachItem(value);

			IncrementVersion();
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal override string DebuggerDisplayValue
	{
		get => Id + (value != null ? " " + value.DebuggerDisplayValue : string.Empty);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfFileObjectCollection RootFileObjects => Root.AttachedObject.FileObjects;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int CollectionId
	{
		get
		{
			// Streams and objects with a generation number above zero always report 0, whatever
			// collectionId holds.
			if (value?.ObjectType == PdfBasicObjectType.Stream || Id.GenerationNumber > 0)
				// Streams cannot be compressed.
				// Indirect objects that have the generation number greater than zero
				// are not allowed to be compressed even though they may be stored in an object stream.
				return 0;

			if (HasCollectionId)
				return collectionId;

			// An object read from a compressed section inherits the collection id of the object
			// stream that contained it.
			int streamNumber = FileObjectId?.ObjectStreamObjectNumber ?? -1;

			if (streamNumber < 0)
				return 0;

			return FileObjectId.EntrySection.ObjectStreams[streamNumber].CollectionId;
		}
		set => collectionId = value;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool HasCollectionId => collectionId >= 0;

	/// <summary>
	/// Gets or sets whether the current indirect object identifier can be reused
	/// for writing another indirect object.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool CanReuseId
	{
		// int.MinValue marks a reusable identifier; otherwise an id is reusable only while the
		// object has no collection to be written into.
		get => collectionId != int.MinValue && CollectionId == 0;
		set
		{
			if (value)
			{
				// Set identifier to reusable state.
				if (collectionId < 0)
					collectionId = int.MinValue;
			}
			else
			{
				// Restore identifier to reserved state.
				if (collectionId <= 0)
					collectionId = int.MinValue;
			}
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// Passing null detaches the object from its file position, so stream data is copied into
	/// memory first while the file source is still available.
	/// </summary>
	internal void SetFileObjectId(PdfFileObjectIdentifier fileObjectId)
	{
		if (fileObjectId == null)
		{
			ReadStreamValueData(true);
			
			// Keep the object-stream membership as an explicit collection id, because it can no
			// longer be looked up once FileObjectId is cleared.
			if (!HasCollectionId && !FileObjectId.IsNew)
			{
				int streamNumber = FileObjectId.ObjectStreamObjectNumber;
				if (streamNumber >= 0)
					// Preserve previous CollectionId value.
					collectionId = FileObjectId.EntrySection.ObjectStreams[streamNumber].CollectionId;
				else
					// Cannot be compressed since indirect object is not located in a compressed section.
					ResetCollectionId();
			}
		}
		else if (!fileObjectId.IsNew)
		{
			// Cannot be compressed because it doesn't belong to a compressed section.
			ResetCollectionId();
		}

		FileObjectId = fileObjectId;
	}

	internal void ResetCollectionId()
	{
		collectionId = -1;
	}

	internal void ReadValue()
	{
		// Lazy load: the file section fills the value through this object, so value must be null
		// only until then.
		if (value == null)
		{
			RootFileObjects.FileSection.ReadIndirectObject(this);
		}
	}

	private void ReadStreamValueData(bool skipDisposed = false)
	{
		if (value is PdfStream stream)
			stream.Data.CopyFileDataSourceToMemory(stream, skipDisposed);
	}

	#endregion

	#region Basic object methods

	internal void SetInitialValue(PdfBasicObject value)
	{
		// Only used on a fresh object; it does not detach a previous value the way the Value
		// setter does.
		VerifyAttachItem(value);
		// this.value must be null here.
		this.value = value;
		AttachItem(value);
	}

	private protected override void VerifyAttachItem(PdfBasicObject item)
	{
		base.VerifyAttachItem(item);
		// An indirect object may hold any basic object except another indirect object; references
		// must go through a container.
		if (item.IsIndirect)
			throw new ArgumentException($"{nameof(PdfIndirectObject)} cannot be contained directly in the current {nameof(PdfIndirectObject)}.", nameof(item));
	}

	private protected override IEnumerator<PdfBasicObject> GetItemEnumerator(bool readIndirectValue)
	{
		// Without reading, an unloaded object yields nothing instead of triggering a file read.
		if (readIndirectValue)
			yield return Value;
		else if (value != null)
			yield return value;
	}

	#endregion

	#region Clone methods

	public PdfIndirectObject Clone(Func<PdfIndirectObject, PdfBasicObject> indirectObjectClone)
	{
		var indirectObject = new PdfIndirectObject();
		indirectObject.CloneValue(this, indirectObjectClone);
		return indirectObject;
	}

	internal void CloneValue(PdfIndirectObject source, Func<PdfIndirectObject, PdfBasicObject> indirectObjectClone)
	{
		// The computed CollectionId is copied, so the clone keeps the source's compression
		// grouping even after it gets a new identifier.
		collectionId = source.CollectionId;
		SetInitialValue(CloneItem(source.Value, indirectObjectClone));
	}

	public PdfIndirectObject Clone(bool shallowIndirect)
	{
		// A shallow clone keeps referenced indirect objects shared instead of copying them.
		return Clone(shallowIndirect ? indirect => indirect : CreateDefaultIndirectObjectCloner());
	}

	private protected override PdfBasicContainer CloneCore(Func<PdfIndirectObject, PdfBasicObject> indirectObjectClone)
	{
		return Clone(indirectObjectClone);
	}

	#endregion

	#region Debugging methods

	public override string ToString()
	{
		return value?.ToString() ?? string.Empty;
	}

	#endregion
}
