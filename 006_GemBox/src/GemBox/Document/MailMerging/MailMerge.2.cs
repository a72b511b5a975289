using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Document.MailMerging
{
	/// <summary>
	/// Performs a mail merge, a document processing procedure that involves joining a template and a data source file (or collection of data objects).
	/// It is typically associated with generating mass mailing to many addresses based on common template.
	/// </summary>
	public sealed partial class MailMerge
	{
		#region MailMerge implementation

		/// <summary>
		/// Lazily yields merge and merge-barcode fields in document order. A merge field is yielded
		/// without searching inside it; any other field is searched in its instruction elements,
		/// then its result elements.
		/// </summary>
		private static IEnumerable<Field> GetMergeFields(ElementCollection elements)
		{
			foreach (Element element in elements)
			{
				if (element.ElementType == ElementType.Field)
				{
					Field field = (Field)element;

					if (field.FieldType == FieldType.MergeField || field.FieldType == FieldType.MergeBarcode)
					{
						yield return field;
					}
					else
					{
						foreach (Field nested in GetMergeFields(field.InstructionElements))
							yield return nested;
						foreach (Field nested in GetMergeFields(field.ResultElements))
							yield return nested;
					}
				}
				else if (element is IContentElement)
				{
					// Elements holding content are searched through each child collection, so
					// fields in nested containers are found.
					foreach (ElementCollection collection in ((IContentElement)element).Content)
						foreach (Field nested in GetMergeFields(collection))
							yield return nested;
				}
			}
		}
		#endregion
	}
}
