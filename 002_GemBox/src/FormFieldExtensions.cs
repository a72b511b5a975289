/*
 * Helpers over a form field collection that flatten a field tree, find or create a field by a
 * dotted name, and pick an unused numbered name.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GemBox.Pdf.Forms;

internal static class FormFieldExtensions
{
	internal static IEnumerable<PdfField> EnumerateFields(this FormFieldCollection fields)
	{
		foreach (var field in fields)
		{
			yield return field;

			foreach (var child in field.GetKids().EnumerateFields())
				yield return child;
		}
	}

	[SuppressMessage("ReSharper", "RedundantNameQualifier")]
	internal static PdfFormField GetOrCreateField(this FormFieldCollection fields, string name)
	{
		PdfFormField field = null;
		var dotIndex = name.IndexOf('.');

		// Only the part before the first dot is looked up at this level. For "a.b.c" this finds or
		// creates "a", then recursion handles "b.c" among a's kids.
		var partialName = dotIndex >= 0 ? name.Substring(0, dotIndex) : name;
		var existing = fields[partialName];

		if (existing != null)
		{
			// An existing field is reused only if it is a PdfFormField for which FindFieldType
			// returns null; any other match throws.
			if (existing is PdfFormField formField && PdfField.FindFieldType(formField.GetDictionary()) == null)
				field = formField;
			else
				throw new System.InvalidOperationException();
		}
		else
		{
			field = PdfFormField.CreateEmpty();
			field.SetFieldName(partialName);
			fields.Add(field);
		}

		return dotIndex >= 0 ? GetOrCreateField(field.GetKids(), name.Substring(dotIndex + 1)) : field;
	}

	internal static string GenerateUniqueName(this FormFieldCollection fields, string prefix, string suffix)
	{
		if (suffix == null)
			suffix = string.Empty;

		var index = 1;
		var candidateName = prefix + index + suffix;

		// Only the collection's own fields are checked, not their kids. With Text1 and Text2
		// present, prefix Text and a null suffix give Text3.
		while (fields.Any(MatchesName))
		{
			candidateName = prefix + ++index + suffix;
		}

		return candidateName;

		bool MatchesName(IOperationState field) => field.GetKey() == candidateName;
	}
}
