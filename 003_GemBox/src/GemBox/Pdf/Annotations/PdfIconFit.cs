/*
 * Gives typed access to an icon fit dictionary: scale condition, proportional scaling, alignment
 * and fit-to-bounds. Each setter stores a default as null so a default fit leaves those entries
 * out, and Alignment writes go through SetAlignmentEntry so the array being edited belongs to this
 * dictionary.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
	internal sealed class PdfIconFit : PdfObject
	{
		public static readonly PdfPoint CenterAlignment = new PdfPoint(0.5, 0.5);

		private static readonly PdfDictionaryEntryInfo SWEntryInfo = new PdfDictionaryEntryInfo("SW", PdfValueTypes.Name, 471, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo SEntryInfo = new PdfDictionaryEntryInfo("S", PdfValueTypes.Name, 471, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo AEntryInfo = new PdfDictionaryEntryInfo("A", PdfValueTypes.Array, 471, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo FBEntryInfo = new PdfDictionaryEntryInfo("FB", PdfValueTypes.Boolean, 471, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		private static readonly PdfName AName = PdfName.Intern("A");

		private static readonly PdfNumber defaultAlignment = PdfNumber.Create(0.5);

		private readonly PdfDictionary dictionary;

		internal static PdfIconFit Create()
		{
			return new PdfIconFit(PdfDictionary.Create());
		}

		static PdfIconFit()
		{
			PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfIconFit(dictionary)));
		}

		private PdfIconFit(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;
			this.dictionary.AttachedObject = this;
		}

		internal override PdfBasicCollection Source => this.dictionary;
		internal override PdfDictionary Dictionary => this.dictionary;

		public PdfScaleCondition ScaleCondition
		{
			// When GetEnum yields no value the enum's zero value is used, and the setter stores
			// that same zero value as null.
			get => this.dictionary.GetValue<PdfName>(SWEntryInfo).GetEnum<PdfScaleCondition>() ?? 0;
			set => this.dictionary[SWEntryInfo] = value != 0 ? value.GetName() : null;
		}

		public bool IsScaleProportional
		{
			// Scaling is proportional unless S is exactly the name A, so a missing or different S
			// value reads as proportional.
			get => !AName.Equals(this.dictionary.GetValue<PdfName>(SEntryInfo));
			set => this.dictionary[SEntryInfo] = value ? null : AName;
		}

		private PdfArray AlignmentEntry
		{
			get => this.dictionary.GetValue<PdfArray>(AEntryInfo);
			set => this.dictionary[AEntryInfo] = value;
		}

		/// <summary>
		/// Returns the A array ready for in-place edits: an indirect array is cloned and the clone
		/// stored, so edits never reach the shared object, and a missing array is created as [0.5
		/// 0.5].
		/// </summary>
		private PdfArray SetAlignmentEntry()
		{
			var alignment = this.AlignmentEntry;

			if (alignment != null)
			{
				// Clone if indirect.
				if (alignment.Indirect != null)
					this.AlignmentEntry = alignment = alignment.Clone(true);
			}
			else
			{
				this.AlignmentEntry = alignment = PdfArray.Create(2);
				alignment.Add(defaultAlignment);
				alignment.Add(defaultAlignment);
			}

			return alignment;
		}

		public PdfPoint Alignment
		{
			get
			{
				var alignment = this.AlignmentEntry;

				if (alignment == null)
					return CenterAlignment;

				// The stored array is expected to hold numbers at indexes 0 and 1.
				return new PdfPoint(
					((PdfNumber) alignment[0]).Value,
					((PdfNumber) alignment[1]).Value
				);
			}
			set
			{
				var alignment = this.SetAlignmentEntry();
				alignment[0] = PdfNumber.Create(value.X);
				alignment[1] = PdfNumber.Create(value.Y);

				// Both numbers are written first, then a center value drops the entry again so the
				// default stays implicit.
				if (value == CenterAlignment)
					this.AlignmentEntry = null;
			}
		}

		public bool IsFitToBounds
		{
			get => this.dictionary.GetValue<PdfBoolean>(FBEntryInfo)?.Value ?? false;
			set => this.dictionary[FBEntryInfo] = value ? PdfBoolean.True : null;
		}

		public bool IsDefault => this.ScaleCondition == 0 && this.IsScaleProportional && this.Alignment == CenterAlignment && !this.IsFitToBounds;
	}
}
