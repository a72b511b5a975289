/*
 * Wraps a PDF dictionary that holds a widget annotation's appearance characteristics and exposes
 * its entries as typed properties, reading with GetValue and writing by assigning to the
 * dictionary indexer. Most setters write null for a default value, so default settings leave no
 * entry behind. The static constructor registers a factory that builds this wrapper from a
 * dictionary. Icon-fit settings live in a nested dictionary, which is copied before editing when
 * it is indirect and cleared again once it is back to defaults. Text and icon entries are chosen
 * per trigger by indexing three-element tables with the trigger's integer value.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

#region ReSharper

// ReSharper disable MethodTooLong
// ReSharper disable MethodHasAsyncOverload
// ReSharper disable PrivateFieldCanBeConvertedToLocalVariable
// ReSharper disable SuggestVarOrType_BuiltInTypes
// ReSharper disable SuggestVarOrType_Elsewhere
// ReSharper disable SuggestVarOrType_SimpleTypes
// ReSharper disable UnusedAutoPropertyAccessor.Local
// ReSharper disable UnusedMember.Local
// ReSharper disable IdentifierTypo

#endregion

namespace GemBox.Pdf.Annotations
{
	/// <summary>
	/// Represents the appearance characteristics dictionary for <see cref="PdfWidgetAnnotation" />.
	/// </summary>
	internal sealed class PdfAppearanceCharacteristics : PdfObject
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo REntryInfo = new PdfDictionaryEntryInfo("R", PdfValueTypes.Number, 417, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo BCEntryInfo = new PdfDictionaryEntryInfo("BC", PdfValueTypes.Array, 417, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo BGEntryInfo = new PdfDictionaryEntryInfo("BG", PdfValueTypes.Array, 417, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo IFEntryInfo = new PdfDictionaryEntryInfo("IF", PdfValueTypes.Dictionary, 418, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo TPEntryInfo = new PdfDictionaryEntryInfo("TP", PdfValueTypes.Number, 418, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		/// <summary>
		/// GetText and SetText index this array with the trigger cast to int, so its order must
		/// follow the PdfAppearanceTrigger values. A value outside 0 to 2 throws
		/// IndexOutOfRangeException.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo[] TextEntryInfos = new PdfDictionaryEntryInfo[]
		{
			new PdfDictionaryEntryInfo("CA", PdfValueTypes.String, 417, PdfVersion.PDF_1_0, PdfValueOptions.Optional),
			new PdfDictionaryEntryInfo("RC", PdfValueTypes.String, 417, PdfVersion.PDF_1_0, PdfValueOptions.Optional),
			new PdfDictionaryEntryInfo("AC", PdfValueTypes.String, 417, PdfVersion.PDF_1_0, PdfValueOptions.Optional)
		};

		/// <summary>
		/// Indexed the same way as TextEntryInfos. These entries hold streams and are flagged as
		/// indirect.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo[] IconEntryInfos = new PdfDictionaryEntryInfo[]
		{
			new PdfDictionaryEntryInfo("I", PdfValueTypes.Stream, 418, PdfVersion.PDF_1_0, PdfValueOptions.Indirect),
			new PdfDictionaryEntryInfo("RI", PdfValueTypes.Stream, 418, PdfVersion.PDF_1_0, PdfValueOptions.Indirect),
			new PdfDictionaryEntryInfo("IX", PdfValueTypes.Stream, 418, PdfVersion.PDF_1_0, PdfValueOptions.Indirect)
		};

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly PdfDictionary dictionary;

		/// <summary>
		/// The factory builds an instance from a dictionary. The constructor then links that
		/// dictionary back to the new wrapper.
		/// </summary>
		static PdfAppearanceCharacteristics()
		{
			PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(
				dictionary => new PdfAppearanceCharacteristics(dictionary)));
		}

		private PdfAppearanceCharacteristics(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;
			// This back-link is what later GetOrCreateAttachedObject-style lookups on the
			// dictionary find.
			this.dictionary.AttachedObject = this;
		}

		internal static PdfAppearanceCharacteristics Create()
		{
			return new PdfAppearanceCharacteristics(PdfDictionary.Create());
		}

		internal override PdfBasicCollection Source => this.dictionary;

		internal override PdfDictionary Dictionary => this.dictionary;

		public int Rotate
		{
			get
			{
				var rEntryValue = this.dictionary.GetValue<PdfInteger>(REntryInfo);
				// A missing R entry reads as 0. Setting 90 stores the integer 90, and setting 0
				// writes null, so the entry is never stored as 0.
				return rEntryValue?.Value ?? 0;
			}
			set
			{
				this.dictionary[REntryInfo] = value != 0
					? PdfInteger.Create(value)
					: null;
			}
		}

		public PdfColor? BorderColor
		{
			get
			{
				var bcEntryValue = this.dictionary.GetValue<PdfArray>(BCEntryInfo);
				return PdfColor.FromArray(bcEntryValue);
			}
			set
			{
				// A null color writes null to BC. Otherwise the color is stored as an array.
				this.dictionary[BCEntryInfo] = value?.ToArray();
			}
		}

		public PdfColor? BackgroundColor
		{
			get
			{
				var bgEntryValue = this.dictionary.GetValue<PdfArray>(BGEntryInfo);
				return PdfColor.FromArray(bgEntryValue);
			}
			set
			{
				this.dictionary[BGEntryInfo] = value?.ToArray();
			}
		}

		private PdfIconFit? IconFit
		{
			get
			{
				var ifEntryValue = this.dictionary.GetValue<PdfDictionary>(IFEntryInfo);
				// The nested IF dictionary is exposed through the PdfIconFit wrapper attached to
				// it.
				return ifEntryValue?.GetOrCreateAttachedObject<PdfIconFit>();
			}
			set
			{
				this.dictionary[IFEntryInfo] = value?.Dictionary.AsSettable(false);
			}
		}

		/// <summary>
		/// Returns an icon fit that belongs to this dictionary alone. An indirect IF can be
		/// referenced from other objects, so it is replaced by a clone before any edit. When no IF
		/// exists, a new one is created and stored.
		/// </summary>
		[return: NotNull]
		private PdfIconFit SetIconFit()
		{
			var iconFit = this.IconFit;

			if (iconFit is object)
			{
				if (iconFit.Dictionary.Indirect is object)
					this.IconFit = iconFit = iconFit.Dictionary.Clone(true).GetOrCreateAttachedObject<PdfIconFit>();
			}
			else
			{
				this.IconFit = iconFit = PdfIconFit.Create();
			}

			return iconFit;
		}

		public PdfScaleCondition IconScaleCondition
		{
			get => this.IconFit?.ScaleCondition ?? PdfScaleCondition.Always;
			set
			{
				var iconFit = this.SetIconFit();

				iconFit.ScaleCondition = value;

				// When the new value is the enum's zero value and the whole icon fit reports
				// IsDefault, IF is cleared so that no all-default dictionary stays behind.
				if (value == default && iconFit.IsDefault)
					this.IconFit = null;
			}
		}

		public bool IconScaleProportional
		{
			get => this.IconFit?.IsScaleProportional ?? true;
			set
			{
				var iconFit = this.SetIconFit();

				iconFit.IsScaleProportional = value;

				// The same clean-up applies here: true is the default, matching the getter's
				// fallback.
				if (value && iconFit.IsDefault)
					this.IconFit = null;
			}
		}

		public PdfPoint IconAlignment
		{
			get => this.IconFit?.Alignment ?? PdfIconFit.CenterAlignment;
			set
			{
				var iconFit = this.SetIconFit();

				iconFit.Alignment = value;

				// The same clean-up applies here: a centered alignment is the default.
				if (value == PdfIconFit.CenterAlignment && iconFit.IsDefault)
					this.IconFit = null;
			}
		}

		public bool IconFitToBounds
		{
			get => this.IconFit?.IsFitToBounds ?? false;
			set
			{
				var iconFit = this.SetIconFit();

				iconFit.IsFitToBounds = value;

				// The same clean-up applies here: false is the default.
				if (!value && iconFit.IsDefault)
					this.IconFit = null;
			}
		}

		public PdfTextPlacement TextPlacement
		{
			get
			{
				var tpEntryValue = this.dictionary.GetValue<PdfInteger>(TPEntryInfo);

				// A missing TP entry reads as TextOnly. Otherwise the stored integer is cast to
				// the enum without a range check.
				return tpEntryValue is null
					? PdfTextPlacement.TextOnly
					: (PdfTextPlacement)tpEntryValue.Value;
			}
			set
			{
				// The enum's zero value writes null instead of an integer.
				this.dictionary[TPEntryInfo] = value != default
					? PdfInteger.Create((int)value)
					: null;
			}
		}

		public bool IsDefault
		{
			get
			{
				// Checks every entry this class manages, including the text and icon entries for
				// all three triggers. A missing IF counts as default.
				return this.Rotate == 0
					&& this.BorderColor == null
					&& this.BackgroundColor == null
					&& this.GetText(PdfAppearanceTrigger.Normal) == null
					&& this.GetText(PdfAppearanceTrigger.Rollover) == null
					&& this.GetText(PdfAppearanceTrigger.Down) == null
					&& this.GetIcon(PdfAppearanceTrigger.Normal) == null
					&& this.GetIcon(PdfAppearanceTrigger.Rollover) == null
					&& this.GetIcon(PdfAppearanceTrigger.Down) == null
					&& (this.IconFit?.IsDefault ?? true)
					&& this.TextPlacement == PdfTextPlacement.TextOnly;
			}
		}

		public PdfString? GetText(PdfAppearanceTrigger trigger)
		{
			return this.dictionary.GetValue<PdfString>(TextEntryInfos[(int)trigger]);
		}

		public void SetText(PdfAppearanceTrigger trigger, PdfString? value)
		{
			this.dictionary[TextEntryInfos[(int)trigger]] = value;
		}

		public PdfForm? GetIcon(PdfAppearanceTrigger trigger)
		{
			var stream = this.dictionary.GetValue<PdfStream>(IconEntryInfos[(int)trigger]);
			// The icon is stored as a stream, and the PdfForm wrapper is attached to that stream's
			// dictionary.
			return stream?.Dictionary.GetOrCreateAttachedObject<PdfForm>();
		}

		public void SetIcon(PdfAppearanceTrigger trigger, PdfForm? value)
		{
			// Stores the form's underlying stream, which is flagged as indirect by IconEntryInfos.
			// A null form writes null.
			this.dictionary[IconEntryInfos[(int)trigger]] = value?.Dictionary.Stream;
		}
	}
}
