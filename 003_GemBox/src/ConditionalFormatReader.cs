/*
 * Reads conditional-format rule groups from XML element handles into a
 * ConditionalFormatRuleCollection. ReadRuleGroup passes each rule child to ReadRule, which builds
 * a ConditionalFormatRule and its condition through the Read, Create and Parse helpers, then
 * stamps the group's target range and pivot flag on every rule it returned. Rules with a
 * non-negative priority are queued in prioritizedRules, and rules holding an extension id are
 * indexed in rulesById, so ReadExtendedRules can later find and update the same rule objects.
 * ApplyPrioritizedRules sorts the queue and adds rules to the collection, so it runs after all
 * groups are read.
 */
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.ConditionalFormatting;
using System;
using System.Collections.Generic;
using Culture = System.Globalization.CultureInfo;
using NumStyles = System.Globalization.NumberStyles;

/// <summary>
/// One instance carries state across calls, so base and extended groups must go through the same
/// reader for id lookups to succeed.
/// </summary>
internal sealed class ConditionalFormatReader
{
	/// <summary>
	/// Passed to each new rule's constructor; rules are only added to it in ApplyPrioritizedRules.
	/// </summary>
	private readonly ConditionalFormatRuleCollection rules;
	/// <summary>
	/// Looks up indexed formats by dxfId and turns inline stylesheet elements into StyleOverrides.
	/// </summary>
	private readonly FormatRegistry formats;
	/// <summary>
	/// Only forwarded to CellStyleReader.ReadStylesheet when a rule has an inline format element.
	/// </summary>
	private readonly TextSettings2 settings;
	/// <summary>
	/// Rules read with priority &gt;= 0, held with that priority until ApplyPrioritizedRules sorts
	/// and commits them.
	/// </summary>
	private readonly List<KeyValuePair<int, ConditionalFormatRule>> prioritizedRules = new List<KeyValuePair<int, ConditionalFormatRule>>();
	/// <summary>
	/// Maps an extension id found inside a rule to that rule, so a later rule with no priority but
	/// the same id updates the existing object instead of creating one.
	/// </summary>
	private readonly Dictionary<string, ConditionalFormatRule> rulesById = new Dictionary<string, ConditionalFormatRule>();

	public ConditionalFormatReader(ConditionalFormatRuleCollection rules, FormatRegistry formats, TextSettings2 settings)
	{
		this.rules = rules;
		this.formats = formats;
		this.settings = settings;
	}

	/// <summary>
	/// The target range starts from an attribute and is replaced by any child element of the same
	/// name, the last one winning. isExtended only changes how data bars are read.
	/// </summary>
	public void ReadRuleGroup(XElementHandle element, bool isExtended)
	{
		// Read before the children are consumed; defaults to false when absent.
		bool isPivot = element.ReadBoolean(StringTable.GetLabel(-535090169), false);
		var appliesTo = element[StringTable.GetLabel(-535090125)];
		var groupRules = new List<ConditionalFormatRule>();

		using (var enumerator = element.TakeNodes().GetEnumerator())
			while (enumerator.MoveNext())
			{
				var child = enumerator.Current;
				var name = child.GetLocalName();

				if (name == StringTable.GetLabel(-535090129))
				{
					// ReadRule returns null when the rule has neither a priority nor a known id;
					// such entries are dropped.
					var rule = this.ReadRule(child, isExtended);

					if (rule != null)
						groupRules.Add(rule);
				}
				else if (name == StringTable.GetLabel(-535090125))
				{
					appliesTo = child.TakeValue();
				}
			}

		// With no range, the rules keep whatever AppliesTo they had; a queued rule still without
		// one is skipped by ApplyPrioritizedRules.
		if (!String.IsNullOrEmpty(appliesTo))
			foreach (var rule in groupRules)
			{
				rule.AppliesTo = appliesTo;
				rule.SetPivot(isPivot);
			}
	}

	/// <summary>
	/// Only children with the group name are read, each as an extended group. Base groups must be
	/// read first, since extended rules without a priority find their target through rulesById.
	/// </summary>
	public void ReadExtendedRules(XElementHandle element)
	{
		using (var enumerator = element.TakeNodes().GetEnumerator())
			while (enumerator.MoveNext())
			{
				var child = enumerator.Current;

				if (child.GetLocalName() == StringTable.GetLabel(-535090084))
					this.ReadRuleGroup(child, true);
			}
	}

	/// <summary>
	/// Example: queued priorities 1, 5 and 2 are added in the order 5, 2, 1.
	/// </summary>
	public void ApplyPrioritizedRules()
	{
		// Sort rules by descending priority.
		prioritizedRules.Sort((a, b) => b.Key - a.Key);

		// Rules whose AppliesTo is still null or empty are not added.
		foreach (var kvp in prioritizedRules)
			if (!String.IsNullOrEmpty(kvp.Value.AppliesTo))
				rules.AddInternal(kvp.Value);
	}

	private ConditionalFormatRule ReadRule(XElementHandle element, bool isExtended)
	{
		string type = element[StringTable.GetLabel(-535819296)];
		string text = element[StringTable.GetLabel(-535607795)];
		string id = element[StringTable.GetLabel(-535811653)];
		// Missing dxfId and priority default to -1, which below mean no indexed format and no
		// priority.
		int dxfId = element.ReadInt32(StringTable.GetLabel(-535091084), -1);
		int priority = element.ReadInt32(StringTable.GetLabel(-535090056), -1);
		int rank = element.ReadInt32(StringTable.GetLabel(-535090057), 0);
		int stdDev = element.ReadInt32(StringTable.GetLabel(-535090078), 0);
		bool stopIfTrue = element.ReadBoolean(StringTable.GetLabel(-535089249), false);
		// Defaults to true, so a missing attribute yields an above-average rule.
		bool isAboveAverage = element.ReadBoolean(StringTable.GetLabel(-535090178), true);
		var isPercent = element.ReadBoolean(StringTable.GetLabel(-535601105), false);
		var isBottom = element.ReadBoolean(StringTable.GetLabel(-535371742), false);
		var equalAverage = element.ReadBoolean(StringTable.GetLabel(-535089280), false);
		// Kept as object because it may be a ContainValueOperator or a ContainTextOperator;
		// CreateContainCondition dispatches on its runtime type.
		object testOperator = ParseOperator(element[StringTable.GetLabel(-535799110)]);
		// Null when the attribute is absent or unrecognized, which makes a time-period rule fall
		// back to a FormulaCondition.
		ContainDateOperator? timePeriod = ParseTimePeriod(element[StringTable.GetLabel(-535089229)]);
		var rule = default(ConditionalFormatRule);

		// A non-negative priority always creates and queues a new rule; otherwise the id must name
		// a rule registered earlier through an extension id, and that rule is reused and
		// overwritten.
		if (priority >= 0)
		{
			rule = new ConditionalFormatRule(rules);
			prioritizedRules.Add(new KeyValuePair<int, ConditionalFormatRule>(priority, rule));
		}
		else if (id != null)
		{
			rulesById.TryGetValue(id, out rule);
		}

		// Returning here skips all child elements of the rule.
		if (rule == null)
			return null;

		rule.StopIfTrue = stopIfTrue;
		var formulas = new List<string>();
		var colorScale = default(ColorScaleCondition);
		var dataBar = default(DataBarCondition);
		var iconSet = default(IconSetCondition);
		StyleOverrides format = null;
		string extensionId = null;

		using (var enu = element.TakeNodes().GetEnumerator())
			while (enu.MoveNext())
			{
				var child = enu.Current;
				var name = child.GetLocalName();

				// Two element names feed the same formula list in document order. An inline format
				// child is resolved through the registry, and the last color-scale, data-bar or
				// icon-set child wins.
				if (name == StringTable.GetLabel(-535719143) || name == StringTable.GetLabel(-535599622))
					formulas.Add(UnicodeEscaper.UnescapeUnicode(child.TakeValue()));
				else if (name == StringTable.GetLabel(-535089198))
					colorScale = ReadColorScale(child, rule);
				else if (name == StringTable.GetLabel(-535089244))
					dataBar = ReadDataBar(child, rule, isExtended);
				else if (name == StringTable.GetLabel(-535090275))
					iconSet = ReadIconSet(child, rule);
				else if (name == StringTable.GetLabel(-535089213))
					format = formats.ResolveCellFormat(CellStyleReader.ReadStylesheet(child, settings));
				else if (name == StringTable.GetLabel(-535091187))
					extensionId = ReadExtensionId(child);
			}

		// Dictionary.Add throws if the same extension id was already registered.
		if (extensionId != null)
			rulesById.Add(extensionId, rule);

		FormatCondition condition = null;

		// For the four text types, a missing operator falls back to that type's own text operator;
		// the first CreateContainCondition branch passes testOperator unchanged, which may be
		// null.
		if (type == StringTable.GetLabel(-535089198))
			condition = colorScale;
		else if (type == StringTable.GetLabel(-535089244))
			condition = dataBar;
		else if (type == StringTable.GetLabel(-535090275))
			condition = iconSet;
		else if (type == StringTable.GetLabel(-535089170))
			condition = CreateContainCondition(rule, testOperator, formulas, text);
		else if (type == StringTable.GetLabel(-535089381))
			condition = CreateContainCondition(rule, testOperator ?? ContainTextOperator.Contains, formulas, text);
		else if (type == StringTable.GetLabel(-535089359))
			condition = CreateContainCondition(rule, testOperator ?? ContainTextOperator.NotContains, formulas, text);
		else if (type == StringTable.GetLabel(-535089155))
			condition = CreateContainCondition(rule, testOperator ?? ContainTextOperator.BeginsWith, formulas, text);
		else if (type == StringTable.GetLabel(-535089331))
			condition = CreateContainCondition(rule, testOperator ?? ContainTextOperator.EndsWith, formulas, text);
		else if (type == StringTable.GetLabel(-535089229))
			condition = timePeriod.HasValue ? new ContainDateCondition(rule) { Operator = timePeriod.Value } : null;
		else if (type == StringTable.GetLabel(-535089284))
			condition = new ContainCondition(rule, ContainConditionType.Blanks);
		else if (type == StringTable.GetLabel(-535089514))
			condition = new ContainCondition(rule, ContainConditionType.NoBlanks);
		else if (type == StringTable.GetLabel(-535089311))
			condition = new ContainCondition(rule, ContainConditionType.Errors);
		else if (type == StringTable.GetLabel(-535089474))
			condition = new ContainCondition(rule, ContainConditionType.NoErrors);
		else if (type == StringTable.GetLabel(-535091034))
			condition = CreateRankedCondition(rule, isPercent, isBottom, rank);
		else if (type == StringTable.GetLabel(-535090178))
			condition = new AboveOrBelowAverageCondition(rule) { Below = !isAboveAverage, StandardDeviations = stdDev, Equal = equalAverage };
		else if (type == StringTable.GetLabel(-535089394))
			condition = new UniqueOrDuplicateCondition(rule);
		else if (type == StringTable.GetLabel(-535089369))
			condition = new UniqueOrDuplicateCondition(rule) { Duplicate = true };
		else if (type == StringTable.GetLabel(-535430047))
			condition = CreateFormulaCondition(rule, formulas);

		// Unknown types and null results, such as an unrecognized operator, a missing time period
		// or a missing color-scale, data-bar or icon-set child, all become an empty
		// FormulaCondition.
		if (condition == null)
			condition = new FormulaCondition(rule);

		// Example: dxfId 4 with a registered format uses it; dxfId 4 with none registered, or
		// dxfId -1, uses the inline format, which may itself be null.
		condition.FormatOverrides = (dxfId < 0 ? format : formats.GetCellFormat(dxfId) ?? format);

		rule.SetCondition(condition);
		return rule;
	}

	/// <summary>
	/// Values and colors are collected separately in document order and then paired by position.
	/// </summary>
	private static ColorScaleCondition ReadColorScale(XElementHandle element, ConditionalFormatRule rule)
	{
		var colorScaleValues = new List<ConditionalValue>();
		var colorScaleColors = new List<ThresholdKey>();
		int i = 0;

		using (var enu = element.TakeNodes().GetEnumerator())
			while (enu.MoveNext())
			{
				var child = enu.Current;
				var name = child.GetLocalName();

				if (name == StringTable.GetLabel(-535089498))
					colorScaleValues.Add(ReadConditionalValue(child));
				else if (name == StringTable.GetLabel(-535795088))
					colorScaleColors.Add(StyleMapper.ReadColor(child));
			}

		// The point count is the larger list size clamped to 2..3: four values and four colors
		// give 3, one value and no colors give 2, and empty lists also give 2. An existing
		// color-scale condition on the rule is updated in place when its point count matches;
		// otherwise a new one replaces it.
		int count = Math.Max(Math.Min(Math.Max(colorScaleValues.Count, colorScaleColors.Count), 3), 2);

		// Reuse.
		if (!(rule.Condition is ColorScaleCondition condition)
			|| condition.GetColorPoints().Count != count)
			condition = new ColorScaleCondition(count, rule);

		// Entries beyond count are dropped, and points with no matching entry keep what the
		// condition already held.
		for (i = 0; i < count; i++)
		{
			if (i < colorScaleValues.Count)
				condition.GetColorPoints()[i].Value = colorScaleValues[i];

			if (i < colorScaleColors.Count)
				condition.GetColorPoints()[i].SetColor(colorScaleColors[i]);
		}

		return condition;
	}

	/// <summary>
	/// When the rule already holds a data bar, as on a second read of the same rule through its
	/// extension id, attributes are written over that object.
	/// </summary>
	private static DataBarCondition ReadDataBar(XElementHandle element, ConditionalFormatRule rule, bool isExtended)
	{
		var dataBar = rule.Condition as DataBarCondition;

		if (dataBar == null)
			dataBar = new DataBarCondition(rule);

		// Missing attributes fall back to 10 and 90.
		dataBar.Minimum.Length = element.ReadInt32(StringTable.GetLabel(-535089455), 10);
		dataBar.Maximum.Length = element.ReadInt32(StringTable.GetLabel(-535089471), 90);

		// The attribute is inverted and defaults to true, so a missing attribute leaves
		// ShowBarOnly false; extended reads keep the earlier value.
		if (!isExtended)
			dataBar.ShowBarOnly = !element.ReadBoolean(StringTable.GetLabel(-535089423), true);

		var barStyle = dataBar.BarStyle;
		// Only extended reads set GradientFill, defaulting to true.
		if (isExtended)
			barStyle.GradientFill = element.ReadBoolean(StringTable.GetLabel(-535089439), true);

		// Set on every call, so a later read resets direction and axis to their fallbacks when
		// these attributes are absent.
		barStyle.Direction = ParseDirection(element[StringTable.GetLabel(-535793974)]);
		barStyle.AxisPosition = ParseAxisPosition(element[StringTable.GetLabel(-535089648)]);

		// Read from attributes before the children, so they gate the color children whatever the
		// element order; the negative-border flag defaults to true.
		bool hasBorder = element.ReadBoolean(StringTable.GetLabel(-535369306), false);
		bool negativeFillSameAsPositive = element.ReadBoolean(StringTable.GetLabel(-535089661), false);
		bool negativeBorderSameAsPositive = element.ReadBoolean(StringTable.GetLabel(-535089576), true);
		int i = 0;

		using (var enu = element.TakeNodes().GetEnumerator())
			while (enu.MoveNext())
			{
				var child = enu.Current;
				var name = child.GetLocalName();

				if (name == StringTable.GetLabel(-535089498))
				{
					// Only the first two value children fill the limits, in order; later ones are
					// counted and ignored.
					if (i < 2)
						dataBar.GetLimits()[i].Value = ReadConditionalValue(child);

					i++;
				}
				else if (name == StringTable.GetLabel(-535795088) || name == StringTable.GetLabel(-535817034))
				{
					// Either of two element names sets the fill color; if both appear, the later
					// one wins.
					barStyle.FillColorKey = StyleMapper.ReadColor(child);
				}
				else if (name == StringTable.GetLabel(-535089565))
				{
					// Without a border the border color child is ignored.
					if (hasBorder)
						barStyle.BorderColorKey = StyleMapper.ReadColor(child);
				}
				else if (name == StringTable.GetLabel(-535088747))
				{
					if (!negativeFillSameAsPositive)
						barStyle.NegativeFillColorKey = StyleMapper.ReadColor(child);
				}
				else if (name == StringTable.GetLabel(-535088707))
				{
					// Needs both a border and a negative border that differs from the positive
					// one.
					if (hasBorder && !negativeBorderSameAsPositive)
						barStyle.NegativeBorderColorKey = StyleMapper.ReadColor(child);
				}
				else if (name == StringTable.GetLabel(-535089549))
				{
					barStyle.AxisColorKey = StyleMapper.ReadColor(child);
				}
			}

		return dataBar;
	}

	/// <summary>
	/// Values and custom icons are matched to Icons by position through separate counters i and j,
	/// so the two kinds of children may interleave.
	/// </summary>
	private static IconSetCondition ReadIconSet(XElementHandle element, ConditionalFormatRule rule)
	{
		var iconSet = rule.Condition as IconSetCondition;

		if (iconSet == null)
			iconSet = new IconSetCondition(rule);

		// A missing or unknown style falls back through ParseIconStyle to ThreeTrafficLights.
		iconSet.IconStyle = ParseIconStyle(element[StringTable.GetLabel(-535090275)]);
		iconSet.ReverseIconOrder = element.ReadBoolean(StringTable.GetLabel(-535371358), false);
		// Inverted like ShowBarOnly: a missing attribute yields false.
		iconSet.ShowIconOnly = !element.ReadBoolean(StringTable.GetLabel(-535089423), true);
		int i = 0, j = 0;

		using (var enu = element.TakeNodes().GetEnumerator())
			while (enu.MoveNext())
			{
				var child = enu.Current;
				var name = child.GetLocalName();

				if (name == StringTable.GetLabel(-535089498))
				{
					// Children beyond the current icon count are skipped; the inclusive flag from
					// ReadConditionalValue becomes the icon's Equal.
					if (i < iconSet.Icons.Count)
					{
						var currentIcon = iconSet.Icons[i];
						currentIcon.Value = ReadConditionalValue(child, out bool greaterEqual);
						currentIcon.Equal = greaterEqual;
					}
					i++;
				}
				else if (name == StringTable.GetLabel(-535088729))
				{
					if (j < iconSet.Icons.Count)
						iconSet.Icons[j].Icon = ReadIcon(child);

					j++;
				}
			}

		return iconSet;
	}

	/// <summary>
	/// Searches direct children for an element with a given name whose attribute matches a fixed
	/// string ignoring case, then returns the text of the first id-named child inside it; null if
	/// no such pair exists.
	/// </summary>
	private static string ReadExtensionId(XElementHandle element)
	{
		ChildCollection nodes = element.TakeNodes();

		using (var uriEnumer = nodes.GetEnumerator())
			while (uriEnumer.MoveNext())
			{
				var uriElem = uriEnumer.Current;

				if (uriElem.GetLocalName() == StringTable.GetLabel(-535771239) &&
					String.Equals(uriElem[StringTable.GetLabel(-535522299)], StringTable.GetLabel(-535088684), StringComparison.OrdinalIgnoreCase))
				{
					// nodes is reused for the inner list; the outer enumerator was already taken
					// from the first list.
					nodes = uriElem.TakeNodes();
					using (var idEnumer = nodes.GetEnumerator())
						while (idEnumer.MoveNext())
						{
							var idElem = idEnumer.Current;

							if (idElem.GetLocalName() == StringTable.GetLabel(-535811653))
								return idElem.TakeValue();
						}
				}
			}

		return null;
	}

	/// <summary>
	/// Returns null when testOp is null or of neither operator type, which ReadRule turns into a
	/// FormulaCondition.
	/// </summary>
	private static ContainCondition CreateContainCondition(ConditionalFormatRule rule, object testOp, IList<string> strings, string currentString)
	{
		if (testOp is ContainValueOperator)
		{
			var containValue = new ContainValueCondition(rule) { Operator = (ContainValueOperator)testOp };
			// The first formula becomes Value; ParseTestValue may return a bool, a double or a
			// string, for example "10" gives 10.0.
			var testVal = (strings.Count >= 1 ? ParseTestValue(strings[0], true) : null);

			if (testVal != null)
				containValue.Value = testVal;

			// The second formula is read only for Between and NotBetween and only when at least
			// two formulas exist.
			testVal = ((containValue.Operator == ContainValueOperator.Between || containValue.Operator == ContainValueOperator.NotBetween) && strings.Count >= 2 ? ParseTestValue(strings[1], true) : null);

			if (testVal != null)
				containValue.Value2 = testVal;

			return containValue;
		}
		else if (testOp is ContainTextOperator)
		{
			var containText = new ContainTextCondition(rule) { Operator = (ContainTextOperator)testOp };
			// The rule's text attribute wins; otherwise the last formula is parsed without
			// conversion, which can only give a string or null, so the cast holds.
			var value = currentString ?? (strings.Count >= 1 ? (string)ParseTestValue(strings[strings.Count - 1], false) : null);

			if (value != null)
				containText.Value = value;

			return containText;
		}

		return null;
	}

	private static TopOrBottomRankedCondition CreateRankedCondition(ConditionalFormatRule rule, bool isPercent, bool isBottom, int rank)
	{
		var condition = new TopOrBottomRankedCondition(rule) { Percent = isPercent, Bottom = isBottom };

		// A missing attribute reads as 0, so the condition keeps its own default rank.
		if (rank > 0)
			condition.Rank = rank;

		return condition;
	}

	private static FormulaCondition CreateFormulaCondition(ConditionalFormatRule rule, IList<string> strings)
	{
		var fCond = new FormulaCondition(rule);

		// Only the first non-empty formula is kept; with none, Formula stays at its default.
		foreach (string tp in strings)
			if (!String.IsNullOrEmpty(tp))
			{
				fCond.Formula = tp;
				break;
			}

		return fCond;
	}

	/// <summary>
	/// Null or empty input gives null. With convert, bool is tried case-insensitively before an
	/// invariant-culture double, so "True" gives true and "1.5" gives 1.5.
	/// </summary>
	private static object ParseTestValue(string value, bool convert)
	{
		if (String.IsNullOrEmpty(value))
			return null;

		if (convert)
		{
			if (Boolean.TryParse(value, out bool boolVal))
				return boolVal;

			if (Double.TryParse(value, NumStyles.Float, Culture.InvariantCulture, out double doubleVal))
				return doubleVal;
		}

		// A quoted string of length 2 or more whose second character is not '=' is unquoted and
		// has one table string replaced by another; for example, a quoted abc becomes abc.
		if (value.Length >= 2 && StringHelper.StartsWith(value, '"') && StringHelper.EndsWith(value, '"') && value[1] != '=')
			return value.Substring(1, value.Length - 2).Replace(StringTable.GetLabel(-535822045), StringTable.GetLabel(-535720286));

		// Anything else, including unquoted text and failed conversions, comes back as a string
		// with a fixed prefix.
		return StringTable.GetLabel(-535704661) + value;
	}

	private static ConditionalValue ReadConditionalValue(XElementHandle element)
		=> ReadConditionalValue(element, out _);

	/// <summary>
	/// inclusiveMin defaults to true when the attribute is absent.
	/// </summary>
	private static ConditionalValue ReadConditionalValue(XElementHandle element, out bool inclusiveMin)
	{
		inclusiveMin = element.ReadBoolean(StringTable.GetLabel(-535088671), true);
		var type = ParseValueType(element[StringTable.GetLabel(-535819296)]);
		// The attribute value is only a fallback; the first matching child element replaces it.
		var value = UnicodeEscaper.UnescapeUnicode(element[StringTable.GetLabel(-535384733)]);

		using (var enumer = element.TakeNodes().GetEnumerator())
			while (enumer.MoveNext())
			{
				var child = enumer.Current;

				if (child.GetLocalName() == StringTable.GetLabel(-535599622))
				{
					value = UnicodeEscaper.UnescapeUnicode(child.TakeValue());
					break;
				}
			}

		// Automatic, Lowest and Highest ignore the text; the numeric kinds keep it as a string
		// when it is not a number.
		switch (type)
		{
			case ConditionalValueType.Automatic:
				return ConditionalValue.Automatic;
			case ConditionalValueType.Lowest:
				return ConditionalValue.Lowest;
			case ConditionalValueType.Highest:
				return ConditionalValue.Highest;
			case ConditionalValueType.Number:
				return new ConditionalValue(ConditionalValueType.Number, ParseNumber(value));
			case ConditionalValueType.Percent:
				return new ConditionalValue(ConditionalValueType.Percent, ParseNumber(value));
			case ConditionalValueType.Percentile:
				return new ConditionalValue(ConditionalValueType.Percentile, ParseNumber(value));
			case ConditionalValueType.Formula:
				return ConditionalValue.FromFormula(value);
			default:
				return ConditionalValue.None;
		}
	}

	/// <summary>
	/// Pairs an icon style with an integer index attribute; an unknown style name falls back to
	/// ThreeTrafficLights.
	/// </summary>
	private static SpreadsheetIcon ReadIcon(XElementHandle element)
		=> new SpreadsheetIcon(ParseIconStyle(element[StringTable.GetLabel(-535090275)]), element.ReadInt32(StringTable.GetLabel(-535091104)));

	/// <summary>
	/// Two different strings both map to Automatic; null or unmatched input gives None, which
	/// ReadConditionalValue turns into ConditionalValue.None.
	/// </summary>
	private static ConditionalValueType ParseValueType(string value)
	{
		if (value == StringTable.GetLabel(-535088869))
			return ConditionalValueType.Number;
		if (value == StringTable.GetLabel(-535601105))
			return ConditionalValueType.Percent;
		if (value == StringTable.GetLabel(-535384795))
			return ConditionalValueType.Highest;
		if (value == StringTable.GetLabel(-535578389))
			return ConditionalValueType.Lowest;
		if (value == StringTable.GetLabel(-535719143))
			return ConditionalValueType.Formula;
		if (value == StringTable.GetLabel(-535088847))
			return ConditionalValueType.Percentile;
		if (value == StringTable.GetLabel(-535088875) || value == StringTable.GetLabel(-535088893))
			return ConditionalValueType.Automatic;

		return ConditionalValueType.None;
	}

	/// <summary>
	/// Returns an enum value from one of two enum types, or null for null or unmatched input; the
	/// caller chooses value or text handling by its runtime type.
	/// </summary>
	private static object ParseOperator(string value)
	{
		if (value == StringTable.GetLabel(-535514732))
			return ContainValueOperator.LessThan;
		if (value == StringTable.GetLabel(-535514749))
			return ContainValueOperator.LessThanOrEqual;
		if (value == StringTable.GetLabel(-535600272))
			return ContainValueOperator.Equal;
		if (value == StringTable.GetLabel(-535515547))
			return ContainValueOperator.NotEqual;
		if (value == StringTable.GetLabel(-535514661))
			return ContainValueOperator.GreaterThanOrEqual;
		if (value == StringTable.GetLabel(-535514711))
			return ContainValueOperator.GreaterThan;
		if (value == StringTable.GetLabel(-535517188))
			return ContainValueOperator.Between;
		if (value == StringTable.GetLabel(-535515532))
			return ContainValueOperator.NotBetween;
		if (value == StringTable.GetLabel(-535089381))
			return ContainTextOperator.Contains;
		if (value == StringTable.GetLabel(-535088862))
			return ContainTextOperator.NotContains;
		if (value == StringTable.GetLabel(-535089155))
			return ContainTextOperator.BeginsWith;
		if (value == StringTable.GetLabel(-535089331))
			return ContainTextOperator.EndsWith;

		return null;
	}

	/// <summary>
	/// Null for missing or unmatched input.
	/// </summary>
	private static ContainDateOperator? ParseTimePeriod(string value)
	{
		if (value == StringTable.GetLabel(-535090586))
			return ContainDateOperator.Today;
		if (value == StringTable.GetLabel(-535090396))
			return ContainDateOperator.Yesterday;
		if (value == StringTable.GetLabel(-535090492))
			return ContainDateOperator.Tomorrow;
		if (value == StringTable.GetLabel(-535088812))
			return ContainDateOperator.Last7Days;
		if (value == StringTable.GetLabel(-535090380))
			return ContainDateOperator.ThisMonth;
		if (value == StringTable.GetLabel(-535090412))
			return ContainDateOperator.LastMonth;
		if (value == StringTable.GetLabel(-535090428))
			return ContainDateOperator.NextMonth;
		if (value == StringTable.GetLabel(-535090522))
			return ContainDateOperator.ThisWeek;
		if (value == StringTable.GetLabel(-535090534))
			return ContainDateOperator.LastWeek;
		if (value == StringTable.GetLabel(-535090504))
			return ContainDateOperator.NextWeek;

		return null;
	}

	/// <summary>
	/// Null or unmatched input falls back to ThreeTrafficLights, while one specific string maps to
	/// None.
	/// </summary>
	public static SpreadsheetIconStyle ParseIconStyle(string value)
	{
		if (value == StringTable.GetLabel(-535089892))
			return SpreadsheetIconStyle.ThreeArrows;
		if (value == StringTable.GetLabel(-535088966))
			return SpreadsheetIconStyle.ThreeArrowsGray;
		if (value == StringTable.GetLabel(-535088910))
			return SpreadsheetIconStyle.ThreeFlags;
		if (value == StringTable.GetLabel(-535089146))
			return SpreadsheetIconStyle.ThreeTrafficLightsRimmed;
		if (value == StringTable.GetLabel(-535088913))
			return SpreadsheetIconStyle.ThreeSigns;
		if (value == StringTable.GetLabel(-535089108))
			return SpreadsheetIconStyle.ThreeSymbolsCircled;
		if (value == StringTable.GetLabel(-535089061))
			return SpreadsheetIconStyle.ThreeSymbols;
		if (value == StringTable.GetLabel(-535089124))
			return SpreadsheetIconStyle.ThreeStars;
		if (value == StringTable.GetLabel(-535089029))
			return SpreadsheetIconStyle.ThreeTriangles;

		if (value == StringTable.GetLabel(-535088828))
			return SpreadsheetIconStyle.FourArrows;
		if (value == StringTable.GetLabel(-535088980))
			return SpreadsheetIconStyle.FourArrowsGray;
		if (value == StringTable.GetLabel(-535088930))
			return SpreadsheetIconStyle.FourRedToBlack;
		if (value == StringTable.GetLabel(-535088782))
			return SpreadsheetIconStyle.FourRatings;
		if (value == StringTable.GetLabel(-535089044))
			return SpreadsheetIconStyle.FourTrafficLights;

		if (value == StringTable.GetLabel(-535088800))
			return SpreadsheetIconStyle.FiveArrows;
		if (value == StringTable.GetLabel(-535088960))
			return SpreadsheetIconStyle.FiveArrowsGray;
		if (value == StringTable.GetLabel(-535088994))
			return SpreadsheetIconStyle.FiveRatings;
		if (value == StringTable.GetLabel(-535089077))
			return SpreadsheetIconStyle.FiveQuarters;
		if (value == StringTable.GetLabel(-535089143))
			return SpreadsheetIconStyle.FiveBoxes;

		if (value == StringTable.GetLabel(-535089012))
			return SpreadsheetIconStyle.None;

		return SpreadsheetIconStyle.ThreeTrafficLights;
	}

	/// <summary>
	/// Missing or unmatched input yields Context.
	/// </summary>
	private static DataBarDirection ParseDirection(string value)
	{
		if (value == StringTable.GetLabel(-535088239))
			return DataBarDirection.LeftToRight;
		if (value == StringTable.GetLabel(-535088253))
			return DataBarDirection.RightToLeft;

		return DataBarDirection.Context;
	}

	/// <summary>
	/// Missing or unmatched input yields Automatic.
	/// </summary>
	private static DataBarAxisPosition ParseAxisPosition(string axisPosition)
	{
		if (axisPosition == StringTable.GetLabel(-535365830))
			return DataBarAxisPosition.Midpoint;
		if (axisPosition == StringTable.GetLabel(-535672395))
			return DataBarAxisPosition.None;

		return DataBarAxisPosition.Automatic;
	}

	/// <summary>
	/// Gives a double when the text parses as an invariant-culture float, otherwise the original
	/// string, which may be null; for example "0.5" gives 0.5 and a cell reference stays text.
	/// </summary>
	private static object ParseNumber(string doubleString)
	{
		double doubleValue;

		if (Double.TryParse(doubleString, NumStyles.Float, Culture.InvariantCulture, out doubleValue))
			return doubleValue;
		else
			return doubleString;
	}
}
