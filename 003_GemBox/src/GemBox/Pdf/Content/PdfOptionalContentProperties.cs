/*
 * Wraps the optional content properties dictionary, with a groups array under OCGs, a default
 * configuration dictionary under D and an optional configurations array under Configs. Groups and
 * Configurations are built on first access as collection views over those arrays. Each view turns
 * stored dictionaries into attached wrapper objects and back, and rejects null items. Initialize
 * fills the two required entries with an empty array and an empty dictionary. Clearing the groups
 * drops the whole properties dictionary from its provider, while clearing the configurations does
 * so only when no groups remain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

internal sealed class PdfOptionalContentProperties : PdfObject
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfDictionaryEntryInfo OCGsEntryInfo = new PdfDictionaryEntryInfo("OCGs", PdfValueTypes.Array, PdfObjectTypes.OCG, PdfVersion.PDF_1_0, PdfValueOptions.Required);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfDictionaryEntryInfo DEntryInfo = new PdfDictionaryEntryInfo("D", PdfValueTypes.Dictionary, PdfObjectTypes.OC, PdfVersion.PDF_1_0, PdfValueOptions.Required);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfDictionaryEntryInfo ConfigsEntryInfo = new PdfDictionaryEntryInfo("Configs", PdfValueTypes.Array, PdfObjectTypes.OC, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IPdfDictionaryProvider dictionaryProvider;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfOptionalContentGroupCollection groups;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfOptionalContentConfigurationCollection configurations;

	internal override IPdfDictionaryProvider DictionaryProvider => dictionaryProvider;

	internal override PdfDictionary Dictionary => dictionaryProvider.Dictionary;

	internal override PdfBasicCollection Source => dictionaryProvider.Dictionary;

	internal PdfOptionalContentProperties(IPdfDictionaryProvider dictionaryProvider)
	{
		// Assigned before attaching, since DictionaryProvider, Dictionary and Source all read
		// through this field.
		this.dictionaryProvider = dictionaryProvider;
		this.AttachProviderDictionary(this.dictionaryProvider.Dictionary);
	}

	internal override void Initialize()
	{
		Dictionary[OCGsEntryInfo] = PdfArray.Create();
		Dictionary[DEntryInfo] = PdfDictionary.Create();
	}

	public PdfCollection<PdfOptionalContentGroup> Groups
	{
		get
		{
			// Built once and cached, so later reads return the same collection over the OCGs
			// entry.
			if (groups == null)
			{
				groups = new PdfOptionalContentGroupCollection(this, PdfArrayProvider.Create(this, OCGsEntryInfo));
			}

			return groups;
		}
	}

	public PdfOptionalContentConfiguration DefaultConfiguration
	{
		get
		{
			// Yields null when there is no provider dictionary or no D entry, and the cast throws
			// if D holds something other than a dictionary; otherwise the wrapper attached to that
			// dictionary is returned.
			return (PdfOptionalContentConfiguration)((PdfDictionary)this.GetProviderDictionary()?[DEntryInfo])?.GetOrCreateAttachedObject<PdfOptionalContentConfiguration>();
		}
		[param: DisallowNull]
		set
		{
			// Null is refused, so D cannot be removed through this setter.
			if (value == null)
			{
				throw new ArgumentNullException(nameof(value));
			}

			// Only the configuration's dictionary is stored under D, not the wrapper object
			// itself.
			this.SetProviderDictionaryEntry(DEntryInfo, value.Dictionary.AsSettable());
		}
	}

	public PdfCollection<PdfOptionalContentConfiguration> Configurations
	{
		get
		{
			if (configurations == null)
			{
				configurations = new PdfOptionalContentConfigurationCollection(this, PdfArrayProvider.Create(this, ConfigsEntryInfo));
			}

			return configurations;
		}
	}

	public override string ToString()
	{
		// Reading Groups and Configurations here builds and caches their collections if they do
		// not exist yet.
		return $"Groups: {Groups.Count}, DefaultConfiguration: {DefaultConfiguration}, Configurations: {Configurations.Count}";
	}

	private sealed class PdfOptionalContentGroupCollection : PdfOptionalCollection<PdfOptionalContentGroup>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfArrayItemInfo ItemInfo = new PdfArrayItemInfo(PdfValueTypes.Dictionary, PdfObjectTypes.OCG, PdfValueOptions.Required | PdfValueOptions.Indirect);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfOptionalContentProperties ocProperties;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IPdfArrayProvider arrayProvider;

		internal PdfOptionalContentGroupCollection(PdfOptionalContentProperties ocProperties, IPdfArrayProvider arrayProvider)
			: base(arrayProvider, ItemInfo)
		{
			this.ocProperties = ocProperties;
			this.arrayProvider = arrayProvider;
		}

		private protected override PdfOptionalContentGroup ConvertItem(PdfBasicObject value)
		{
			// Items are kept as dictionaries; reading one returns its attached group wrapper, and
			// ConvertBackItem stores the wrapper's dictionary.
			return ((PdfDictionary)value).GetOrCreateAttachedObject<PdfOptionalContentGroup>();
		}

		private protected override PdfBasicObject ConvertBackItem(PdfOptionalContentGroup item)
		{
			return item.Dictionary;
		}

		private protected override void VerifyItem(int index, PdfOptionalContentGroup item, bool replace)
		{
			if (item == null)
			{
				throw new ArgumentNullException(nameof(item));
			}
		}

		private protected override void OnItemsCleared()
		{
			// Setting the provider's dictionary to null drops the entire properties dictionary,
			// including D and Configs, once the group list is cleared.
			ocProperties.DictionaryProvider.Dictionary = null;
		}
	}

	private sealed class PdfOptionalContentConfigurationCollection : PdfOptionalCollection<PdfOptionalContentConfiguration>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfArrayItemInfo ItemInfo = new PdfArrayItemInfo(PdfValueTypes.Dictionary, PdfObjectTypes.OCG, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfOptionalContentProperties ocProperties;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IPdfArrayProvider arrayProvider;

		internal PdfOptionalContentConfigurationCollection(PdfOptionalContentProperties ocProperties, IPdfArrayProvider arrayProvider)
			: base(arrayProvider, ItemInfo)
		{
			this.ocProperties = ocProperties;
			this.arrayProvider = arrayProvider;
		}

		private protected override PdfOptionalContentConfiguration ConvertItem(PdfBasicObject value)
		{
			return ((PdfDictionary)value).GetOrCreateAttachedObject<PdfOptionalContentConfiguration>();
		}

		private protected override PdfBasicObject ConvertBackItem(PdfOptionalContentConfiguration item)
		{
			return item.Dictionary;
		}

		private protected override void VerifyItem(int index, PdfOptionalContentConfiguration item, bool replace)
		{
			if (item == null)
			{
				throw new ArgumentNullException(nameof(item));
			}
		}

		private protected override void OnItemsCleared()
		{
			// The properties dictionary is dropped only when groups are empty too; otherwise
			// clearing Configs leaves the other entries in place. Reading Groups here may build
			// the group collection.
			if (ocProperties.Groups.Count == 0)
			{
				ocProperties.DictionaryProvider.Dictionary = null;
			}
		}
	}
}
