/*
 * Abstract save step that picks a concrete writer by storage kind, applies encryption settings
 * from the document and from an optional validation target, and collects the root dictionary's
 * indirect objects into Entries. ConfigureStream records documentMinVersion and WriteDirectory
 * records directoryMinVersion; GetEffectiveVersion reads both, so they affect CreateState only if
 * those steps ran first. InitializeDocument fills Entries, which AppendItems, CreateDefaultList,
 * ValidateInvariants and ResetEntries all read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal abstract class ContentBase : SaveOperation
{
	private PdfVersion? directoryMinVersion;

	private PdfVersion? documentMinVersion;

	private IList<PdfIndirectObject> entries;

	internal ContentBase(SaveRequest _creator, ExecutionState _state)
		: base(_creator, _state)
	{
	}

	protected IList<PdfIndirectObject> Entries
	{
		get
		{
			return entries;
		}

		private set
		{
			entries = value;
		}
	}

	protected virtual PdfDictionary2 GetRootDictionary()
	{
		return GetContext2().GetDictionary();
	}

	internal static ContentBase Create(SaveRequest _creator, ExecutionState _state)
	{
		// Table and Stream are the only accepted kinds; any other value throws
		// NotSupportedException.
		switch (_creator.GetOptions().GetStorageKind())
		{
			case StorageKind.Table:
				return new TableContentBuilder(_creator, _state);
			case StorageKind.Stream:
				return new StreamContent(_creator, _state);
			default:
				throw new NotSupportedException();
		}
	}

	protected sealed override bool IsVersionDependent()
	{
		return true;
	}

	protected override void ConfigureStream()
	{
		PdfName filter;
		int revision;
		documentMinVersion = GetEncryptionInfo(out filter, out revision);
		// Encryption is set only when a filter came back and VersionMath.Compare of that version
		// against the save version is zero or more.
		if (filter != null && VersionMath.Compare(documentMinVersion, GetSaveOptions().GetVersion()) >= 0)
		{
			GetContext2().SetEncryption(filter, documentMinVersion.Value, revision);
		}
		base.ConfigureStream();
	}

	protected override void InitializeDocument()
	{
		GetContext2().BeginDocument();
		bool _hasPersistedProperties = GetSaveOptions().GetIncludeProperties();
		// Properties are fetched only when they will be written; the same flag guards their later
		// use, so the null is never dereferenced.
		FieldKeyNames properties = _hasPersistedProperties ? GetContext2().GetProperties() : null;
		// A standalone save starts a fresh catalog; otherwise the context joins the parent
		// document's catalog, and nothing happens when there is no parent.
		if (GetSaveOptions().GetIsStandalone())
		{
			GetContext2().ResetCatalog();
		}
		else
		{
			GetContext2().Parent?.Document.GetCatalog().Attach(GetContext2());
		}

		base.InitializeDocument();
		if (_hasPersistedProperties)
		{
			// Dates are set after base initialization, with the created date taken from the
			// operation's start time and the modified date cleared.
			properties.SetCreatedDate(GetStartedAt());
			properties.SetModifiedDate(null);
		}
		// Entries is loaded last, so it reflects the root dictionary after all the steps above.
		LoadEntries();
	}

	protected override void WriteDirectory()
	{
		ValidationTarget target = GetSaveOptions().Target;
		PdfDictionary2 dictionary = null;
		IStreamDecoder decoder = null;
		// With no target, SetTarget below receives a null dictionary and a null decoder.
		if (target != null)
		{
			dictionary = target.GetDictionary();
			decoder = target.CreateDecoder(GetContext2().Security.GetKey(), GetSaveOptions().GetVersion());
			// The target dictionary is normalized before its required version and filter are read.
			dictionary.Normalize();
			PdfName filter;
			int revision;
			directoryMinVersion = target.GetRequiredVersion(out filter, out revision);
			if (filter != null && VersionMath.Compare(directoryMinVersion, GetSaveOptions().GetVersion()) >= 0)
			{
				GetContext2().SetEncryption(filter, directoryMinVersion.Value, revision);
			}
		}
		GetDocumentState().SetTarget(dictionary, decoder);
		base.WriteDirectory();
	}

	protected PdfIndirectObject BuildItem(EmfStreamPartBase part)
	{
		if (GetDocumentState().GetTemplate() != null)
		{
			// With a template, a Clone(false) copy becomes a new indirect object and is also
			// stored under the Template property of the part's context; without one the method
			// returns null.
			PdfIndirectObject result = PdfIndirectObject.Create((Value2)GetDocumentState().GetTemplate().Clone(false));
			part.Context.GetProperties().SetValue(PropertyKeyCatalog.Template, result);
			return result;
		}
		return null;
	}

	protected sealed override void ValidateInvariants()
	{
		// Releases every collected entry; ResetEntries below calls Reset on each instead.
		ArrayConverter.ForEach(Entries, item => item.Release());
	}

	protected sealed override void ResetEntries()
	{
		ArrayConverter.ForEach(Entries, delegate(PdfIndirectObject item)
		{
			item.Reset();
		});
	}

	protected sealed override ResourceMap2 CreateResourceMap()
	{
		return new ResourceMap2(GetDocumentState().GetResources(), GetSaveOptions().GetCompression());
	}

	protected virtual PdfVersion GetEffectiveVersion()
	{
		// Takes the greatest of the save version, the context's minimum and required versions, and
		// the two recorded minimums, falling back to PDF 1.4 when the combined result is null.
		return VersionMath.Max(VersionMath.Max(VersionMath.Max(VersionMath.Max(GetSaveOptions().GetVersion(), GetContext2().GetMinimumVersion()), directoryMinVersion), documentMinVersion), GetContext2().GetRequiredVersion()) ?? PdfVersion.PDF_1_4;
	}

	protected override StateBuilder CreateState()
	{
		StateBuilder result = new StateBuilder();
		result.SetVersion(GetEffectiveVersion());
		StateBuilder state = result;
		PerfTimer.Register(state);
		return state;
	}

	private void LoadEntries()
	{
		// The collection is disposed when the using block ends, after its read-only form has been
		// stored in Entries.
		using (OwnedItemCollection items = GetRootDictionary().CollectObjects(true))
		{
			Entries = items.AsReadOnly();
		}
	}

	protected void AppendItems(IEnumerable<PdfIndirectObject> items)
	{
		// Existing entries come first in the sequence, so the new items are numbered after them.
		SaveOperation.AssignIndices(this.Entries.Concat(items), 1);
	}

	protected List<OffsetEntry> CreateDefaultList(int count)
	{
		// Capacity covers the free head, every entry and count more; slot 0 is the free entry with
		// offset 0 and generation 65535 that heads a PDF cross-reference table.
		return new List<OffsetEntry>(1 + this.Entries.Count + count) { new OffsetEntry(0, new XRefEntry(XRefEntryType.Free, 0L, 65535)) };
	}
}
