/*
 * Exposes one entry of a PDF usage dictionary as an IActionHolder. The entry's value is kept under
 * this.key inside a sub-dictionary stored under UsageKey on the parent. SetUsage creates that
 * sub-dictionary when the first value is stored. Clearing a value removes the sub-dictionary once
 * it is empty, so no empty container is left on the parent. The static keys name the possible
 * entries, and RemovePrintUsage applies the same clearing to the print entry without needing an
 * instance.
 */
namespace GemBox.Presentation
{
	internal sealed partial class OptionalContentUsage : IActionHolder
	{
		#region Static fields

		private static readonly VersionedName UsageKey = new VersionedName(StringTable.GetString(-1060961930), PdfObjectType.Dictionary, 423, PdfVersion.PDF_1_2, ReferenceFlags.Optional, default(ReferenceFlags?));
		internal static readonly VersionedName ViewUsageKey = new VersionedName(StringTable.GetString(-1060730266), PdfObjectType.Dictionary, 423, PdfVersion.PDF_1_2, ReferenceFlags.Optional, default(ReferenceFlags?));
		internal static readonly VersionedName ExportUsageKey = new VersionedName(StringTable.GetString(-1060729858), PdfObjectType.Dictionary, 423, PdfVersion.PDF_1_2, ReferenceFlags.Optional, default(ReferenceFlags?));
		internal static readonly VersionedName ZoomUsageKey = new VersionedName(StringTable.GetString(-1060730258), PdfObjectType.Dictionary, 423, PdfVersion.PDF_1_2, ReferenceFlags.Optional, default(ReferenceFlags?));
		internal static readonly VersionedName PrintUsageKey = new VersionedName(StringTable.GetString(-1060729962), PdfObjectType.Dictionary, 423, PdfVersion.PDF_1_2, ReferenceFlags.Optional, default(ReferenceFlags?));
		internal static readonly VersionedName LanguageUsageKey = new VersionedName(StringTable.GetString(-1060961969), PdfObjectType.Dictionary, 423, PdfVersion.PDF_1_2, ReferenceFlags.Optional, default(ReferenceFlags?));
		internal static readonly VersionedName UserUsageKey = new VersionedName(StringTable.GetString(-1060961984), PdfObjectType.Dictionary, 423, PdfVersion.PDF_1_2, ReferenceFlags.Optional, default(ReferenceFlags?));

		#endregion

		#region Instance fields

		private readonly VersionedName key;

		#endregion

		#region Constructors

		internal OptionalContentUsage(PdfDictionary parent, VersionedName key)
		{
			this.Parent = parent;
			this.key = key;
		}

		#endregion

		#region Instance methods

		public PdfDictionary GetUsage()
		{
			// A missing usage dictionary makes the ?. yield null instead of throwing.
			return (PdfDictionary)((PdfDictionary)this.Parent.Get(UsageKey))?.Get(this.key);
		}

		public void SetUsage(PdfDictionary value)
		{
			var dictionary = (PdfDictionary)this.Parent.Get(UsageKey);
			if (value != null)
			{
				if (dictionary == null)
					this.Parent.Set(UsageKey, dictionary = PdfDictionary.CreateEmpty());

				// Stores the result of value.Export(false), not value itself.
				dictionary.Set(this.key, value.Export(false));
				return;
			}

			if (dictionary != null)
			{
				// Setting null clears this entry before the emptiness check below.
				dictionary.Set(this.key, null);

				// An emptied usage dictionary is removed from the parent entirely.
				if (dictionary.Count == 0)
					this.Parent.Set(UsageKey, null);
			}
		}

		#endregion

		#region Methods

		public static void RemovePrintUsage(PdfDictionary parent)
		{
			var dictionary = (PdfDictionary)parent.Get(UsageKey);
			if (dictionary != null)
			{
				// Clears only the print entry. Other usage entries keep the container alive.
				dictionary.Set(PrintUsageKey, null);

				if (dictionary.Count == 0)
					parent.Set(UsageKey, null);
			}
		}

		#endregion
	}
}
