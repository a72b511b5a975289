/*
 * Evaluates IF and COMPARE fields from their instruction text and builds the elements their result
 * should hold. Each evaluation first clones the field with ImportClone, which turns nested fields
 * and other non-text inlines into placeholder runs so FieldResultParser can split the instruction
 * into ranges. GetRangeHavingInstructionPositions then maps those ranges through the import map
 * onto the elements that are searched in the original field's instructions. Compare reads the
 * operand text and tries integer, floating-point, date and finally wildcard or ordinal string
 * comparison before applying the operator. The public Is... helpers reuse the same clone-and-parse
 * path to find whether a nested field sits in an operand or branch of its parent IF or COMPARE
 * field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GemBox.Document;

internal static class ComparisonFieldExpander
{
	#region Optimizer

	/// <summary>
	/// Only COMPARE and IF fields are evaluated; any other field type returns an empty array, so
	/// callers get no replacement elements.
	/// </summary>
	public static IEnumerable<Element> GetFieldElements(Field field)
	{
		switch (field.FieldType)
		{
			case FieldType.Compare:
				return CompareOptimizer(field);
			case FieldType.If:
				return IfOptimizer(field);
			default:
				return new Element[0];
		}
	}

	/// <summary>
	/// When Compare holds, the fourth parsed range becomes the result, otherwise the fifth. A
	/// failed parse or a missing chosen range gives an empty array. The chosen range, with one edge
	/// space trimmed, is copied out of the original field's instruction elements, so nested fields
	/// and formatting inside it are cloned along with the text.
	/// </summary>
	private static IEnumerable<Element> IfOptimizer(Field field)
	{
		var ifField = ImportClone(field, out var importMap);
		var ifFieldResult = FieldResultParser.ParseField(ifField);
		if (ifFieldResult == null)
			return new Element[0];

		var cr1Range = GetRangeHavingInstructionPositions(ifFieldResult.GetFirstRange(), importMap);
		var cr2Range = GetRangeHavingInstructionPositions(ifFieldResult.GetSecondRange(), importMap);
		// The third range may be null; Compare then compares the left operand against an empty
		// string.
		var crIfRange = ifFieldResult.GetThirdRange() == null ? null : GetRangeHavingInstructionPositions(ifFieldResult.GetThirdRange(), importMap);

		ContentRange resultRange;
		if (Compare(field, cr1Range, cr2Range, crIfRange))
			resultRange = ifFieldResult.GetFourthRange();
		else
			resultRange = ifFieldResult.GetFifthRange();

		if (resultRange == null)
			return new Element[0];

		var rangeHavingInstructionPositions = GetRangeHavingInstructionPositions(resultRange, importMap);
		var resultElements = GetResultElementsFromSubrange(
			field, GetSubrangeWithoutFirstOrLastSpaceIfPresent(rangeHavingInstructionPositions));

		return resultElements;
	}

	/// <summary>
	/// Because this is an iterator, cloning and parsing run only when the caller enumerates it, and
	/// a failed parse yields nothing. The single run carries one of two resource strings picked by
	/// Compare's outcome, takes the field's result character format and then the formatting of the
	/// current result elements.
	/// </summary>
	private static IEnumerable<Element> CompareOptimizer(Field field)
	{
		var compareFieldResult = FieldResultParser.ParseField(ImportClone(field, out var importMap));
		if (compareFieldResult == null)
			yield break;

		var cr1Range = GetRangeHavingInstructionPositions(compareFieldResult.GetFirstRange(), importMap);
		var cr2Range = GetRangeHavingInstructionPositions(compareFieldResult.GetSecondRange(), importMap);
		var cr3Range = GetRangeHavingInstructionPositions(compareFieldResult.GetThirdRange(), importMap);

		string resultText = Compare(field, cr1Range, cr2Range, cr3Range) ? ResourceStrings.GetString(-1865220809) : ResourceStrings.GetString(-1865221961);
		var resultRun = new Run(field.Document, resultText) { CharacterFormat = field.GetResultCharacterFormat() };
		resultRun.ApplyResultFormatting(field.ResultElements);
		yield return resultRun;
	}

	private static Field ImportClone(Field field, out ImportMapping importMap)
	{
		importMap = new ImportMapping(field.Document, field.Document, true);
		var clonedField = field.Document.Import<Field>(field, true, importMap);

		// ToList takes a snapshot first, because ReplaceWith changes the instruction elements
		// while the loop is still running.
		foreach (var inline in ElementUtilities.GetInlines((IEnumerable<Element>)clonedField.InstructionElements).ToList())
		{
			switch (inline.ElementType)
			{
				// A nested field becomes two runs, both mapped to the nested field's own map
				// entry, so a parsed range that starts or ends on either run resolves back to that
				// field.
				case ElementType.Field:
					var fieldStartRun = new Run(clonedField.Document, "{}");
					importMap.ClonedElements[fieldStartRun] = importMap.ClonedElements[inline];
					var fieldEndRun = new Run(clonedField.Document, ResourceStrings.GetString(-1865220374));
					importMap.ClonedElements[fieldEndRun] = importMap.ClonedElements[inline];
					ElementUtilities.ReplaceWith(inline, new List<Element>(2) { fieldStartRun, fieldEndRun });
					break;
				// Runs and special characters keep their text, which the parser reads directly.
				case ElementType.Run:
				case ElementType.SpecialCharacter:
					break;
				// Any other inline collapses to one "{}" run that maps to the replaced inline's
				// entry.
				default:
					var placeholderRun = new Run(clonedField.Document, "{}");
					importMap.ClonedElements[placeholderRun] = importMap.ClonedElements[inline];
					ElementUtilities.ReplaceWith(inline, placeholderRun);
					break;
			}
		}

		return clonedField;
	}

	private static bool Compare(Field field, ContentRange leftRange, ContentRange operatorRange, ContentRange rightRange)
	{
		// The left operand loses at most one leading and one trailing space, while the operator
		// text is taken exactly as parsed.
		string left = GetText(field, GetSubrangeWithoutFirstOrLastSpaceIfPresent(leftRange));
		string comparisonOperator = operatorRange.ToString();
		string right = rightRange == null ? string.Empty : GetText(field, GetSubrangeWithoutFirstOrLastSpaceIfPresent(rightRange));

		int? difference;
		// Numeric parsing runs before string comparison because ordinal order differs: "10"
		// against "9" parses to a difference of 1, whereas ordinal comparison would put "10"
		// first. "10" against "9.5" fails the integer parse and falls through to the double
		// comparison.
		if (!IntParse(left, right, out difference) &&
			!DoubleParse(left, right, out difference) &&
			!DateTimeParse(left, right, out difference))
			difference = StringCompare(left, right);

		if (comparisonOperator == ResourceStrings.GetString(-1865223430))
			return difference == 0;
		if (comparisonOperator == ResourceStrings.GetString(-1865300835))
			return difference != 0;
		if (comparisonOperator == ResourceStrings.GetString(-1865223523))
			return difference < 0;
		if (comparisonOperator == ResourceStrings.GetString(-1865300853))
			return difference <= 0;
		if (comparisonOperator == ResourceStrings.GetString(-1865223481))
			return difference > 0;
		if (comparisonOperator == ResourceStrings.GetString(-1865300860))
			return difference >= 0;

		// Operator text matching none of the six resource strings makes Compare throw rather than
		// return a result.
		throw new InvalidOperationException();
	}

	/// <summary>
	/// A null range yields an empty string. Otherwise each element copied from the range is written
	/// as plain text with fields included, and the pieces are concatenated.
	/// </summary>
	private static string GetText(Field field, ContentRange range)
	{
		if (range == null)
			return string.Empty;

		var elements = GetResultElementsFromSubrange(field, range);
		var text = new StringBuilder();
		foreach (var element in elements)
			text.Append(PlainTextWriter.GetText(element.Content, TextExportOption.WritePartialTxtDocumentWriteFields, new TxtSaveOptions()));
		return text.ToString();
	}

	/// <summary>
	/// Removes at most one space at each end, and only when that endpoint's parent is a Run. For "
	/// 5 " the start moves one character right, clamped to the run length, and the end moves one
	/// character left, clamped at zero, leaving "5".
	/// </summary>
	private static ContentRange GetSubrangeWithoutFirstOrLastSpaceIfPresent(ContentRange rangeHavingInstructionPositions)
	{
		ContentPosition start = rangeHavingInstructionPositions.Start, nextStart = start;
		if (rangeHavingInstructionPositions.ToString().StartsWith(" ") && !rangeHavingInstructionPositions.Start.IsTextElementParent)
		{
			var run = rangeHavingInstructionPositions.Start.Parent as Run;
			if (run != null)
				nextStart = new ContentPosition(rangeHavingInstructionPositions.Start.Parent, Math.Min(rangeHavingInstructionPositions.Start.PositionInText + 1, run.Text.Length));
		}
		ContentPosition end = rangeHavingInstructionPositions.End, nextEnd = end;
		if (rangeHavingInstructionPositions.ToString().EndsWith(" "))
		{
			var run = rangeHavingInstructionPositions.End.Parent as Run;
			if (run != null)
			{
				// An end position whose parent is the text element itself is placed just before
				// the run's last character.
				if (rangeHavingInstructionPositions.End.IsTextElementParent)
					nextEnd = new ContentPosition(rangeHavingInstructionPositions.End.Parent, run.Text.Length - 1);
				else
					nextEnd = new ContentPosition(rangeHavingInstructionPositions.End.Parent, Math.Max(0, rangeHavingInstructionPositions.End.PositionInText - 1));
			}
		}
		return new ContentRange(nextStart, nextEnd);
	}

	/// <summary>
	/// Both strings must parse; "7" and "3" give a difference of 4, and only its sign is used.
	/// </summary>
	private static bool IntParse(string s1, string s2, out int? difference)
	{
		int i1, i2;
		if (int.TryParse(s1, out i1) && int.TryParse(s2, out i2))
		{
			difference = i1 - i2;
			return true;
		}
		difference = null;
		return false;
	}

	private static bool DoubleParse(string s1, string s2, out int? difference)
	{
		difference = null;
		double d1, d2;
		if (!double.TryParse(s1, NumberStyles.Float, CultureInfo.CurrentCulture, out d1) ||
			!double.TryParse(s2, NumberStyles.Float, CultureInfo.CurrentCulture, out d2))
			return false;
		// The tolerance is relative to the right operand: 100000 against 100000.5 gives an epsilon
		// of about 1.000005, so they count as equal. A right operand of 0 leaves an epsilon of 0,
		// so only an exact match counts as equal.
		var epsilon = Math.Abs(d2 * 0.00001);
		difference = Math.Abs(d1 - d2) <= epsilon ? 0 : (d1 < d2 ? -1 : 1);
		return true;
	}

	/// <summary>
	/// Parsing uses DateTime.TryParse with the current culture, and the result is reduced to the
	/// sign of the tick difference.
	/// </summary>
	private static bool DateTimeParse(string s1, string s2, out int? difference)
	{
		difference = null;
		DateTime d1, d2;
		if (!DateTime.TryParse(s1, out d1) ||
			!DateTime.TryParse(s2, out d2))
			return false;

		long ticks = d1.Subtract(d2).Ticks;
		difference = ticks == 0 ? 0 : (ticks < 0 ? -1 : 1);
		return true;
	}

	/// <summary>
	/// Only the right operand is treated as a pattern. For "abc" against "a*", the escaped text
	/// becomes "^a.*$", which matches, so the result is 0. If the pattern does not match, ordinal
	/// order decides.
	/// </summary>
	private static int StringCompare(string s1, string s2)
	{
		if (s2.IndexOfAny(Separators.WildcardChars) >= 0)
		{
			string pattern = "^" + Regex.Escape(s2).Replace(@"\?", ".").Replace(@"\*", ".*") + "$";
			if (Regex.IsMatch(s1, pattern))
				return 0;
		}
		return string.Compare(s1, s2, StringComparison.Ordinal);
	}

	#endregion

	#region Helpers

	/// <summary>
	/// Each endpoint's parent is looked up in the import map while its text offset is kept. An
	/// endpoint that lands on a Field or Hyperlink is moved to the start or end of that element's
	/// content, so the range covers it whole.
	/// </summary>
	private static ContentRange GetRangeHavingInstructionPositions(ContentRange range, ImportMapping importMap)
	{
		var start = new ContentPosition(importMap.ClonedElements[range.Start.Parent], range.Start.PositionInText);
		if (start.Parent is Field || start.Parent is Hyperlink)
			start = start.Parent.Content.Start;

		var end = new ContentPosition(importMap.ClonedElements[range.End.Parent], range.End.PositionInText);
		if (end.Parent is Field || end.Parent is Hyperlink)
			end = end.Parent.Content.End;

		return new ContentRange(start, end);
	}

	/// <summary>
	/// Endpoints that sit on the field itself are widened to the first or last instruction element.
	/// The loop finds the element holding the start and clones from the start to that element's
	/// end. It then deep-clones every whole element up to the one holding the end and clones that
	/// element only up to the end. Empty instructions, or a start that is never found, give an
	/// empty list.
	/// </summary>
	private static IEnumerable<Element> GetResultElementsFromSubrange(Field field, ContentRange range)
	{
		var newElements = new List<Element>();

		if (field.InstructionElements.Count == 0)
			return newElements;

		ContentPosition newStart = range.Start, newEnd = range.End;

		if (newStart.Parent == field)
			newStart = field.InstructionElements[0].Content.Start;

		if (newEnd.Parent == field)
			newEnd = field.InstructionElements[field.InstructionElements.Count - 1].Content.End;

		var startFound = false;
		ElementImporter importer;

		foreach (var element in field.InstructionElements)
		{
			if (startFound)
			{
				// Find end.
				if (ElementUtilities.IsWithin(newEnd, element))
				{
					// An end position that sits at the very start of a child element adds only a
					// shallow clone of this element, leaving out its content.
					if (newEnd.Parent != element && ElementUtilities.IsAtStartOf(newEnd, element))
						newElements.Add(element.Clone(deep: false));
					else
						newElements.AddRange(new ContentRange(element.Content.Start, newEnd).Clone(field.Document, out importer));

					startFound = false;
				}
				else
				{
					newElements.Add(element.Clone(deep: true));
				}
			}
			else
			{
				// Find start.
				if (ElementUtilities.IsWithin(newStart, element))
				{
					// When one element holds both ends, only that slice is cloned and the walk
					// stops.
					if (ElementUtilities.IsWithin(newEnd, element))
					{
						foreach (var newElement in new ContentRange(newStart, newEnd).Clone(field.Document, out importer))
							newElements.Add(newElement);
						return newElements;
					}

					foreach (var newElement in new ContentRange(newStart, element.Content.End).Clone(field.Document, out importer))
						newElements.Add(newElement);

					startFound = true;
				}
			}
		}

		return newElements;
	}

	/// <summary>
	/// The nearest Field ancestor must hold the field in its instruction elements, not its result,
	/// and must be an IF or COMPARE field.
	/// </summary>
	public static bool IsReferencedByCondition(Field optimizationField)
	{
		var ifOrCompareField = ElementUtilities.FindAncestor(optimizationField, ElementType.Field) as Field;
		if (ifOrCompareField == null)
			return false;

		if (!ElementUtilities.ContainsNested(ifOrCompareField.InstructionElements, optimizationField))
			return false;

		if (ifOrCompareField.FieldType != FieldType.If && ifOrCompareField.FieldType != FieldType.Compare)
			return false;

		return IsFieldInConditionBranch(ifOrCompareField, optimizationField);
	}

	public static bool IsFieldInConditionBranch(Field ifOrCompareField, Field field)
	{
		var ifField = ImportClone(ifOrCompareField, out var importMap);
		var fieldResult = FieldResultParser.ParseField(ifField);
		if (fieldResult == null)
			return false;

		// The branch ranges are checked first, then the first and third operands. The operator
		// range is skipped. Null ranges fail inside Contains because GetText returns an empty
		// string for them.
		return Contains(ifField, field, fieldResult.GetFourthRange(), importMap) ||
			   Contains(ifField, field, fieldResult.GetFifthRange(), importMap) ||
			   Contains(ifField, field, fieldResult.GetFirstRange(), importMap) ||
			   Contains(ifField, field, fieldResult.GetThirdRange(), importMap);
	}

	public static bool IsEmptyBranchReference(Field optimizationField)
	{
		var ifOrCompareField = ElementUtilities.FindAncestor(optimizationField, ElementType.Field) as Field;
		if (ifOrCompareField == null)
			return false;

		if (!ElementUtilities.ContainsNested(ifOrCompareField.InstructionElements, optimizationField))
			return false;

		if (ifOrCompareField.FieldType != FieldType.If && ifOrCompareField.FieldType != FieldType.Compare)
			return false;

		var ifField = ImportClone(ifOrCompareField, out var importMap);
		var fieldResult = FieldResultParser.ParseField(ifField);
		if (fieldResult == null)
			return false;

		if (fieldResult.GetFourthRange() == null || fieldResult.GetFifthRange() == null)
			return false;

		if (!Contains(ifField, optimizationField, fieldResult.GetFourthRange(), importMap) && !Contains(ifField, optimizationField, fieldResult.GetFifthRange(), importMap))
			return false;

		// Both branches must exist and one of them must be exactly the nested field's placeholder.
		// The text from the start of the fourth range to the end of the fifth must then equal
		// "}}".
		var fullEnquadratedSpan = new ContentRange(fieldResult.GetFourthRange().Start, fieldResult.GetFifthRange().End);
		return fullEnquadratedSpan.ToString() == "}}";
	}

	/// <summary>
	/// The range text in the cloned field must be exactly "{}". After that, the mapped start or end
	/// parent must be the given field itself.
	/// </summary>
	private static bool Contains(Field field, Field includedInField, ContentRange rangeHavingInstructionPositions, ImportMapping importMap)
	{
		if (GetText(field, rangeHavingInstructionPositions) != "{}")
			return false;

		var clonedRangeHavingInstructionPositions = GetRangeHavingInstructionPositions(rangeHavingInstructionPositions, importMap);
		return clonedRangeHavingInstructionPositions.Start.Parent == includedInField ||
			   clonedRangeHavingInstructionPositions.End.Parent == includedInField;
	}

	#endregion
}
