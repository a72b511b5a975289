/*
 * Marks a field with the character collection names of its font program, kept as four strings in
 * the order of the PDF 1.2, 1.3, 1.4 and 1.5 constructor parameters.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Pdf.Content.Text
{
	/// <summary>
	/// Specifies the character collection of the font program.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal sealed class PdfCharacterCollectionAttribute : Attribute
	{
		private readonly string[] characterCollections;

		/// <summary>
		/// Exposes the array itself, so it always has exactly four items.
		/// </summary>
		public IList<string> CharacterCollections => characterCollections;


		public PdfCharacterCollectionAttribute(string pdf_1_2_characterCollection, string pdf_1_3_characterCollection,
			string pdf_1_4_characterCollection, string pdf_1_5_characterCollection)
		{
			characterCollections = new[] { pdf_1_2_characterCollection, pdf_1_3_characterCollection, pdf_1_4_characterCollection, pdf_1_5_characterCollection };
		}

		/// <summary>
		/// Repeats one name in all four slots.
		/// </summary>
		public PdfCharacterCollectionAttribute(string pdf_1_2_to_1_5_characterCollection)
			: this(pdf_1_2_to_1_5_characterCollection, pdf_1_2_to_1_5_characterCollection, pdf_1_2_to_1_5_characterCollection, pdf_1_2_to_1_5_characterCollection) { }
	}
}
