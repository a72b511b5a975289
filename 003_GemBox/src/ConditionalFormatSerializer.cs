/*
 * Turns a collection of conditional formatting rules into output on an XmlWriter2, in two stages.
 * GroupRules must run first. It walks the rules in collection order and places each one in a base
 * list, an extension list, or both, merging non-pivot rules that share an AppliesTo range into one
 * group. WriteGroups then writes one of those lists. For the base list it writes style-sheet
 * indexes, plus a reference carrying a shared GUID string for rules that also sit in the extension
 * list; for the extension list it writes the cell format inline. HasExtensionRules tells the
 * caller whether the extension pass has anything to write.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.ConditionalFormatting;

internal sealed class ConditionalFormatSerializer
{
  /// <summary>
  /// Characters that end the first reference in an AppliesTo string; GetFirstCell cuts at the first
  /// of them it finds.
  /// </summary>
  private static readonly char[] AppliesToSeparators = new char[] { ':', ' ' };

  /// <summary>
  /// Source rules; each rule's position in this collection, plus one, becomes its priority.
  /// </summary>
  private readonly ConditionalFormatRuleCollection rules;
  /// <summary>
  /// Turns a rule's StyleOverrides into an index; used only when writing the base list.
  /// </summary>
  private readonly StyleSheetBuilder2 styleSheet;
  /// <summary>
  /// Base-list groups in order of first appearance. A list of pairs rather than a dictionary keeps
  /// that order and lets pivot groups with equal keys stay separate.
  /// </summary>
  private readonly List<KeyValuePair<RuleGroupKey, List<RuleEntry>>> storedXmlRules = new List<KeyValuePair<RuleGroupKey, List<RuleEntry>>>();
  /// <summary>
  /// Extension-list groups, built the same way as the base list; its count drives
  /// HasExtensionRules.
  /// </summary>
  private readonly List<KeyValuePair<RuleGroupKey, List<RuleEntry>>> oldXmlRules = new List<KeyValuePair<RuleGroupKey, List<RuleEntry>>>();

  public ConditionalFormatSerializer(
    ConditionalFormatRuleCollection rules,
    StyleSheetBuilder2 styleSheet)
  {
    this.rules = rules;
    this.styleSheet = styleSheet;
  }

  /// <summary>
  /// Gives a meaningful answer only after GroupRules; before that the list is empty and this
  /// returns false.
  /// </summary>
  public bool HasExtensionRules() => this.oldXmlRules.Count > 0;

  /// <summary>
  /// Must be called before WriteGroups. The lists are never cleared, so a second call appends
  /// another copy of every entry.
  /// </summary>
  public void GroupRules()
  {
    // Example: rules A (plain), B (data bar with an Automatic minimum) and C (ThreeStars icon set)
    // give base entries A (priority 1) and B (priority 2, id g1), and extension entries B
    // (priority -1, id g1) and C (priority 3, id g2).
    for (int index = 0; index < this.rules.Count; index++)
    {
      ConditionalFormatRule rule = this.rules[index];
      bool needsExtension;
      if (RequiresExtension(rule.Condition, out needsExtension))
      {
        // Rules that only the extension list can hold keep their real priority and get a fresh
        // GUID string as their id.
        this.AddRule(new RuleEntry(rule, index + 1, Guid.NewGuid().ToString(StringTable.GetLabel(-535603852), CultureInfo.InvariantCulture)), true);
      }
      else if (needsExtension)
      {
        // One GUID string is shared by both copies, so the base entry's reference and the
        // extension entry carry the same id.
        string extensionId = Guid.NewGuid().ToString(StringTable.GetLabel(-535603852), CultureInfo.InvariantCulture);
        this.AddRule(new RuleEntry(rule, index + 1, extensionId), false);
        // Priority -1 makes WriteRule leave out the priority on the extension copy; only the base
        // copy carries it.
        this.AddRule(new RuleEntry(rule, -1, extensionId), true);
      }
      else
      {
        // A null id means WriteRule writes neither an id nor an extension reference for this
        // entry.
        this.AddRule(new RuleEntry(rule, index + 1, null), false);
      }
    }
  }

  /// <summary>
  /// Writes the base list when extension is false and the extension list when it is true; in the
  /// extension case all groups sit inside one extra bnna/bnnb pair.
  /// </summary>
  public void WriteGroups(XmlWriter2 writer, bool extension)
  {
    if (extension)
      writer.bnna(StringTable.GetLabel(-535088157));
    foreach (KeyValuePair<RuleGroupKey, List<RuleEntry>> group in extension ? this.oldXmlRules : this.storedXmlRules)
      this.WriteGroup(writer, group, extension);
    if (extension)
      writer.bnnb();
  }

  private void WriteGroup(XmlWriter2 writer, KeyValuePair<RuleGroupKey, List<RuleEntry>> group, bool extension)
  {
    // In the extension list the name gets an extra prefix label; WriteRule, WriteDataBar,
    // WriteIconSet and WriteConditionalValue use the same prefix pattern.
    writer.bnna((extension ? StringTable.GetLabel(-535088380) : string.Empty) + StringTable.GetLabel(-535090084));
    // The range is placed differently per list: the base list writes it with bnnf before the
    // rules, while the extension list writes a fixed pair with bnnh here and the range with bnne
    // after the rules.
    if (extension)
      writer.bnnh(StringTable.GetLabel(-535088321), StringTable.GetLabel(-535088344));
    else
      writer.bnnf<string>(StringTable.GetLabel(-535090125), group.Key.AppliesTo());
    // The pivot flag is written only when it is set.
    if (group.Key.IsPivot())
      writer.bnnf<bool>(StringTable.GetLabel(-535090169), true);
    foreach (RuleEntry entry in group.Value)
      this.WriteRule(writer, entry, extension);
    if (extension)
      writer.bnne<string>(StringTable.GetLabel(-535088270), group.Key.AppliesTo());
    writer.bnnb();
  }

  /// <summary>
  /// Writes one entry; the bnna at the start is closed by the bnnb at the end, and everything in
  /// between is nested under it.
  /// </summary>
  private void WriteRule(XmlWriter2 writer, RuleEntry entry, bool extension)
  {
    writer.bnna((extension ? StringTable.GetLabel(-535088380) : string.Empty) + StringTable.GetLabel(-535090129));
    // Skips zero and negative priorities, which covers the -1 given to extension copies.
    if (entry.GetPriority() > 0)
      writer.bnnf<int>(StringTable.GetLabel(-535090056), entry.GetPriority());
    if (extension && entry.GetExtensionId() != null)
      writer.bnnf<string>(StringTable.GetLabel(-535811653), entry.GetExtensionId());
    if (entry.GetRule().StopIfTrue)
      writer.bnnf<bool>(StringTable.GetLabel(-535089249), true);
    // The base list refers to the format by its style-sheet index, while the extension list writes
    // the same format inline near the end of this method.
    StyleOverrides format = entry.GetRule().Condition.depq;
    if (!extension && format != null)
      writer.bnnf<int>(StringTable.GetLabel(-535091084), this.styleSheet.FindStyleIndex(format));

    // Filled by the Contain and Formula cases and written only after the type-specific content, so
    // the formulas always follow it.
    List<string> formulas = new List<string>();
    FormatCondition condition = entry.GetRule().Condition;
    switch (condition.ConditionType)
    {
      // DataBar and IconSet receive the extension flag because their output differs per list;
      // ColorScale is written the same way in both lists.
      case FormatConditionType.ColorScale:
        writer.bnnf<string>(StringTable.GetLabel(-535819296), StringTable.GetLabel(-535089198));
        WriteColorScale(writer, (ColorScaleCondition)condition);
        break;
      case FormatConditionType.DataBar:
        writer.bnnf<string>(StringTable.GetLabel(-535819296), StringTable.GetLabel(-535089244));
        WriteDataBar(writer, (DataBarCondition)condition, extension);
        break;
      case FormatConditionType.IconSet:
        writer.bnnf<string>(StringTable.GetLabel(-535819296), StringTable.GetLabel(-535090275));
        WriteIconSet(writer, (IconSetCondition)condition, extension);
        break;
      // Contain writes its own type attribute, because it depends on the sub-type.
      case FormatConditionType.Contain:
        WriteContainCondition(writer, (ContainCondition)condition, formulas);
        break;
      case FormatConditionType.TopOrBottomRanked:
        writer.bnnf<string>(StringTable.GetLabel(-535819296), StringTable.GetLabel(-535091034));
        WriteTopOrBottom(writer, (TopOrBottomRankedCondition)condition);
        break;
      case FormatConditionType.AboveOrBelowAverage:
        writer.bnnf<string>(StringTable.GetLabel(-535819296), StringTable.GetLabel(-535090178));
        WriteAverage(writer, (AboveOrBelowAverageCondition)condition);
        break;
      case FormatConditionType.UniqueOrDuplicate:
        writer.bnnf<string>(StringTable.GetLabel(-535819296), ((UniqueOrDuplicateCondition)condition).Duplicate ? StringTable.GetLabel(-535089369) : StringTable.GetLabel(-535089394));
        break;
      case FormatConditionType.Formula:
        {
          writer.bnnf<string>(StringTable.GetLabel(-535819296), StringTable.GetLabel(-535430047));
          FormulaCondition formulaCondition = (FormulaCondition)condition;
          if (formulaCondition.Formula != null)
            formulas.Add(formulaCondition.Formula);
          break;
        }
    }

    // Each formula goes through UnicodeEscaper.Capitalize, and the extension and base lists use
    // different labels for it.
    foreach (string formula in formulas)
      writer.bnne<string>(extension ? StringTable.GetLabel(-535088287) : StringTable.GetLabel(-535719143), UnicodeEscaper.Capitalize(formula, false));

    if (extension)
    {
      if (format != null)
        SpreadsheetExporter.WriteCellFormat(format, StringTable.GetLabel(-535088484), writer);
    }
    else if (entry.GetExtensionId() != null)
    {
      // A base entry that also has an extension copy ends with a reference carrying the shared id.
      WriteExtensionReference(writer, entry.GetExtensionId());
    }
    writer.bnnb();
  }

  /// <summary>
  /// Makes two passes over cpwf(): all values first, then all colors, so no color is interleaved
  /// between values.
  /// </summary>
  private static void WriteColorScale(XmlWriter2 writer, ColorScaleCondition condition)
  {
    writer.bnna(StringTable.GetLabel(-535089198));
    foreach (ConditionalColor color in condition.cpwf())
      WriteConditionalValue(writer, color.Value, true, false, false);
    foreach (ConditionalColor color in condition.cpwf())
      StyleMapper.WriteColor(StringTable.GetLabel(-535795088), color.cpwj(), writer);
    writer.bnnb();
  }

  private static void WriteDataBar(XmlWriter2 writer, DataBarCondition condition, bool extension)
  {
    writer.bnna((extension ? StringTable.GetLabel(-535088380) : string.Empty) + StringTable.GetLabel(-535089244));
    // A minimum length of exactly 10 and a maximum length of exactly 90 are left out; any other
    // length is written.
    if (condition.Minimum.Length != 10)
      writer.bnnf<int>(StringTable.GetLabel(-535089455), condition.Minimum.Length);
    if (condition.Maximum.Length != 90)
      writer.bnnf<int>(StringTable.GetLabel(-535089471), condition.Maximum.Length);
    if (condition.ShowBarOnly)
      writer.bnnf<bool>(StringTable.GetLabel(-535089423), false);

    DataBarStyle style = condition.BarStyle;
    // These bar style settings are written only in the extension copy; RequiresExtension gives a
    // data bar an extension copy when any of them is non-default.
    if (extension)
    {
      if (!style.GradientFill)
        writer.bnnf<bool>(StringTable.GetLabel(-535089439), false);
      // This flag is written when either cpzw or cpzy reports bzhn() as false.
      if (!style.cpzw.bzhn() || !style.cpzy.bzhn())
        writer.bnnf<bool>(StringTable.GetLabel(-535369306), true);
      if (style.cpzx.bzhn())
        writer.bnnf<bool>(StringTable.GetLabel(-535089661), true);
      if (!style.cpzy.bzhn())
        writer.bnnf<bool>(StringTable.GetLabel(-535089576), false);
      if (style.Direction != DataBarDirection.Context)
        writer.bnnf<string>(StringTable.GetLabel(-535793974), GetDirectionName(style.Direction));
      if (style.AxisPosition != DataBarAxisPosition.Automatic)
        writer.bnnf<string>(StringTable.GetLabel(-535089648), GetAxisPositionName(style.AxisPosition));
    }

    // isLast is true only for the length whose cpyi() equals Count - 1. With two lengths at
    // indices 0 and 1, the second is last, and that decides how an Automatic type is named.
    foreach (ConditionalLength length in condition.cpzs())
      WriteConditionalValue(writer, length.Value, true, extension, length.cpyi() == condition.cpzs().Count - 1);

    // The extension list writes each of the four colors only when its bzhn() is false; the base
    // list always writes cpzv alone.
    if (extension)
    {
      if (!style.cpzw.bzhn())
        StyleMapper.WriteColor(StringTable.GetLabel(-535088502), style.cpzw, writer);
      if (!style.cpzx.bzhn())
        StyleMapper.WriteColor(StringTable.GetLabel(-535088464), style.cpzx, writer);
      if (!style.cpzy.bzhn())
        StyleMapper.WriteColor(StringTable.GetLabel(-535088420), style.cpzy, writer);
      if (!style.cpzz.bzhn())
        StyleMapper.WriteColor(StringTable.GetLabel(-535088390), style.cpzz, writer);
    }
    else
    {
      StyleMapper.WriteColor(StringTable.GetLabel(-535795088), style.cpzv, writer);
    }
    writer.bnnb();
  }

  private static void WriteIconSet(XmlWriter2 writer, IconSetCondition condition, bool extension)
  {
    writer.bnna((extension ? StringTable.GetLabel(-535088380) : string.Empty) + StringTable.GetLabel(-535090275));
    SpreadsheetIconStyle iconStyle = condition.IconStyle;
    // For the Custom style the set name comes from Icons.cpxz() instead of IconStyle, and a Custom
    // flag follows further down.
    writer.bnnf<string>(StringTable.GetLabel(-535090275), GetIconSetName(iconStyle == SpreadsheetIconStyle.Custom ? condition.Icons.cpxz() : iconStyle));
    if (condition.ShowIconOnly)
      writer.bnnf<bool>(StringTable.GetLabel(-535089423), false);
    if (condition.ReverseIconOrder)
      writer.bnnf<bool>(StringTable.GetLabel(-535371358), true);
    if (iconStyle == SpreadsheetIconStyle.Custom)
      writer.bnnf<bool>(StringTable.GetLabel(-535543104), true);
    // Each icon's Equal becomes greaterOrEqual, so only icons with Equal false get the extra false
    // attribute.
    foreach (ConditionalIcon icon in condition.Icons)
      WriteConditionalValue(writer, icon.Value, icon.Equal, extension, false);
    // The per-icon entries of a Custom set are written after all values, and only in the extension
    // list; RequiresExtension sends every Custom set there.
    if (extension && iconStyle == SpreadsheetIconStyle.Custom)
    {
      foreach (ConditionalIcon icon in condition.Icons)
        WriteCustomIcon(writer, icon.Icon);
    }
    writer.bnnb();
  }

  /// <summary>
  /// Nests two levels (two bnna calls closed by two bnnb calls) and writes the shared GUID string,
  /// the same one stored on the extension copy of the rule.
  /// </summary>
  private static void WriteExtensionReference(XmlWriter2 writer, string extensionId)
  {
    writer.bnna(StringTable.GetLabel(-535091187));
    writer.bnna(StringTable.GetLabel(-535771239));
    writer.bnnf<string>(StringTable.GetLabel(-535522299), StringTable.GetLabel(-535088684));
    writer.bnnh(StringTable.GetLabel(-535088402), StringTable.GetLabel(-535088616));
    writer.bnne<string>(StringTable.GetLabel(-535088548), extensionId);
    writer.bnnb();
    writer.bnnb();
  }

  /// <summary>
  /// Writes the type and operator attributes directly and appends formula text to the caller's
  /// list, which WriteRule writes afterwards.
  /// </summary>
  private static void WriteContainCondition(XmlWriter2 writer, ContainCondition condition, List<string> formulas)
  {
    switch (condition.ContainConditionType)
    {
      case ContainConditionType.Value:
        {
          ContainValueCondition valueCondition = (ContainValueCondition)condition;
          writer.bnnf<string>(StringTable.GetLabel(-535819296), StringTable.GetLabel(-535089170));
          writer.bnnf<string>(StringTable.GetLabel(-535799110), GetValueOperatorName(valueCondition.Operator));
          // Value and Value2 are each optional; with only Value set, a single formula is added.
          if (valueCondition.Value != null)
            formulas.Add(FormatValue(valueCondition.Value, true));
          if (valueCondition.Value2 != null)
            formulas.Add(FormatValue(valueCondition.Value2, true));
          break;
        }
      case ContainConditionType.Text:
        {
          ContainTextCondition textCondition = (ContainTextCondition)condition;
          writer.bnnf<string>(StringTable.GetLabel(-535819296), GetTextTypeName(textCondition.Operator));
          writer.bnnf<string>(StringTable.GetLabel(-535799110), GetTextOperatorName(textCondition.Operator));
          if (textCondition.Value != null)
          {
            string text = FormatValue(textCondition.Value, true);
            // The format string for the operator is filled with the formatted text and the first
            // cell of AppliesTo; for example, AppliesTo "B2:D9" supplies "B2".
            formulas.Add(string.Format(CultureInfo.InvariantCulture, GetTextFormulaFormat(textCondition.Operator), text, GetFirstCell(condition.Rule.AppliesTo)));
            // When StringHelper.cuzz(text, '"') holds, the raw Value is written as an attribute;
            // otherwise the formatted text becomes a second formula after the built one.
            if (StringHelper.cuzz(text, '"'))
              writer.bnnf<string>(StringTable.GetLabel(-535607795), textCondition.Value);
            else
              formulas.Add(text);
          }
          break;
        }
      case ContainConditionType.Date:
        writer.bnnf<string>(StringTable.GetLabel(-535819296), StringTable.GetLabel(-535089229));
        // Date rules add no formula; only the period name is written.
        writer.bnnf<string>(StringTable.GetLabel(-535089229), GetTimePeriodName(((ContainDateCondition)condition).Operator));
        break;
      case ContainConditionType.Blanks:
        writer.bnnf<string>(StringTable.GetLabel(-535819296), StringTable.GetLabel(-535089284));
        // Blanks, NoBlanks, Errors and NoErrors each build one formula from a per-type format
        // string, filled only with the first cell of AppliesTo.
        formulas.Add(string.Format(CultureInfo.InvariantCulture, GetBlankErrorFormulaFormat(condition.ContainConditionType), GetFirstCell(condition.Rule.AppliesTo)));
        break;
      case ContainConditionType.NoBlanks:
        writer.bnnf<string>(StringTable.GetLabel(-535819296), StringTable.GetLabel(-535089514));
        formulas.Add(string.Format(CultureInfo.InvariantCulture, GetBlankErrorFormulaFormat(condition.ContainConditionType), GetFirstCell(condition.Rule.AppliesTo)));
        break;
      case ContainConditionType.Errors:
        writer.bnnf<string>(StringTable.GetLabel(-535819296), StringTable.GetLabel(-535089311));
        formulas.Add(string.Format(CultureInfo.InvariantCulture, GetBlankErrorFormulaFormat(condition.ContainConditionType), GetFirstCell(condition.Rule.AppliesTo)));
        break;
      case ContainConditionType.NoErrors:
        writer.bnnf<string>(StringTable.GetLabel(-535819296), StringTable.GetLabel(-535089474));
        formulas.Add(string.Format(CultureInfo.InvariantCulture, GetBlankErrorFormulaFormat(condition.ContainConditionType), GetFirstCell(condition.Rule.AppliesTo)));
        break;
    }
  }

  private static void WriteTopOrBottom(XmlWriter2 writer, TopOrBottomRankedCondition condition)
  {
    // Rank is always written; Bottom and Percent are written only when set.
    writer.bnnf<int>(StringTable.GetLabel(-535090057), condition.Rank);
    if (condition.Bottom)
      writer.bnnf<bool>(StringTable.GetLabel(-535371742), true);
    if (condition.Percent)
      writer.bnnf<bool>(StringTable.GetLabel(-535601105), true);
  }

  private static void WriteAverage(XmlWriter2 writer, AboveOrBelowAverageCondition condition)
  {
    // Only flags that are set and a non-zero StandardDeviations are written.
    if (condition.Below)
      writer.bnnf<bool>(StringTable.GetLabel(-535090178), false);
    if (condition.Equal)
      writer.bnnf<bool>(StringTable.GetLabel(-535089280), true);
    if (condition.StandardDeviations != 0)
      writer.bnnf<int>(StringTable.GetLabel(-535090078), condition.StandardDeviations);
  }

  private static string FormatValue(object value, bool asFormula)
  {
    // With asFormula true, a string for which cuzz(text, '=') holds loses its first character. Any
    // other string has every occurrence of one label replaced by another and is then wrapped in
    // the first label. With asFormula false, strings pass through unchanged.
    string text = value as string;
    if (text != null)
    {
      if (asFormula)
      {
        if (StringHelper.cuzz(text, '='))
          return text.Substring(1);
        return StringTable.GetLabel(-535720286) + text.Replace(StringTable.GetLabel(-535720286), StringTable.GetLabel(-535822045)) + StringTable.GetLabel(-535720286);
      }
      return text;
    }
    // Non-string values ignore asFormula: bools map to one of two labels, doubles use a fixed
    // format string with the invariant culture, and anything else goes through Convert.ToString
    // with the invariant culture.
    if (value is bool)
      return (bool)value ? StringTable.GetLabel(-535675958) : StringTable.GetLabel(-535726731);
    if (value is double)
      return ((double)value).ToString(StringTable.GetLabel(-535603741), CultureInfo.InvariantCulture);
    return Convert.ToString(value, CultureInfo.InvariantCulture);
  }

  /// <summary>
  /// If greaterOrEqual is false, a false attribute is added. The value, if present, goes through
  /// FormatValue without formula handling and then through UnicodeEscaper.Capitalize; it is written
  /// with bnne in the extension list and with bnnf in the base list.
  /// </summary>
  private static void WriteConditionalValue(XmlWriter2 writer, ConditionalValue value, bool greaterOrEqual, bool extension, bool isLast)
  {
    writer.bnna((extension ? StringTable.GetLabel(-535088380) : string.Empty) + StringTable.GetLabel(-535089498));
    writer.bnnf<string>(StringTable.GetLabel(-535819296), GetValueTypeName(value.ValueType, extension, isLast));
    if (!greaterOrEqual)
      writer.bnnf<bool>(StringTable.GetLabel(-535088671), false);
    if (value.Value != null)
    {
      if (extension)
        writer.bnne<string>(StringTable.GetLabel(-535088287), UnicodeEscaper.Capitalize(FormatValue(value.Value, false), false));
      else
        writer.bnnf<string>(StringTable.GetLabel(-535384733), UnicodeEscaper.Capitalize(FormatValue(value.Value, false), false));
    }
    writer.bnnb();
  }

  private static void WriteCustomIcon(XmlWriter2 writer, SpreadsheetIcon icon)
  {
    writer.bnna(StringTable.GetLabel(-535088567));
    writer.bnnf<string>(StringTable.GetLabel(-535090275), GetIconSetName(icon.IconStyle));
    writer.bnnf<int>(StringTable.GetLabel(-535091104), icon.Id);
    writer.bnnb();
  }

  /// <summary>
  /// Maps a value type to its label. Automatic depends on the list and the position: in the base
  /// list the last value uses the Highest label and the others use the Lowest label, while the
  /// extension list has its own pair of labels. Unknown values throw from
  /// EnumMappings.CreateEnumError.
  /// </summary>
  private static string GetValueTypeName(ConditionalValueType valueType, bool extension, bool isLast)
  {
    switch (valueType)
    {
      case ConditionalValueType.Number:
        return StringTable.GetLabel(-535088869);
      case ConditionalValueType.Percent:
        return StringTable.GetLabel(-535601105);
      case ConditionalValueType.Highest:
        return StringTable.GetLabel(-535384795);
      case ConditionalValueType.Lowest:
        return StringTable.GetLabel(-535578389);
      case ConditionalValueType.Formula:
        return StringTable.GetLabel(-535719143);
      case ConditionalValueType.Percentile:
        return StringTable.GetLabel(-535088847);
      case ConditionalValueType.Automatic:
        if (!extension)
          return isLast ? StringTable.GetLabel(-535384795) : StringTable.GetLabel(-535578389);
        return isLast ? StringTable.GetLabel(-535088893) : StringTable.GetLabel(-535088875);
      default:
        throw EnumMappings.CreateEnumError(valueType);
    }
  }

  /// <summary>
  /// Unlisted operators throw through EnumMappings.CreateEnumError, as in every mapping method
  /// below.
  /// </summary>
  private static string GetValueOperatorName(ContainValueOperator valueOperator)
  {
    switch (valueOperator)
    {
      case ContainValueOperator.LessThan:
        return StringTable.GetLabel(-535514732);
      case ContainValueOperator.LessThanOrEqual:
        return StringTable.GetLabel(-535514749);
      case ContainValueOperator.Equal:
        return StringTable.GetLabel(-535600272);
      case ContainValueOperator.NotEqual:
        return StringTable.GetLabel(-535515547);
      case ContainValueOperator.GreaterThanOrEqual:
        return StringTable.GetLabel(-535514661);
      case ContainValueOperator.GreaterThan:
        return StringTable.GetLabel(-535514711);
      case ContainValueOperator.Between:
        return StringTable.GetLabel(-535517188);
      case ContainValueOperator.NotBetween:
        return StringTable.GetLabel(-535515532);
      default:
        throw EnumMappings.CreateEnumError(valueOperator);
    }
  }

  /// <summary>
  /// Gives the rule type for a text condition; it differs from GetTextOperatorName only for
  /// NotContains, where the two return different labels.
  /// </summary>
  private static string GetTextTypeName(ContainTextOperator textOperator)
  {
    switch (textOperator)
    {
      case ContainTextOperator.Contains:
        return StringTable.GetLabel(-535089381);
      case ContainTextOperator.NotContains:
        return StringTable.GetLabel(-535089359);
      case ContainTextOperator.BeginsWith:
        return StringTable.GetLabel(-535089155);
      case ContainTextOperator.EndsWith:
        return StringTable.GetLabel(-535089331);
      default:
        throw EnumMappings.CreateEnumError(textOperator);
    }
  }

  private static string GetTextOperatorName(ContainTextOperator textOperator)
  {
    switch (textOperator)
    {
      case ContainTextOperator.Contains:
        return StringTable.GetLabel(-535089381);
      case ContainTextOperator.NotContains:
        return StringTable.GetLabel(-535088862);
      case ContainTextOperator.BeginsWith:
        return StringTable.GetLabel(-535089155);
      case ContainTextOperator.EndsWith:
        return StringTable.GetLabel(-535089331);
      default:
        throw EnumMappings.CreateEnumError(textOperator);
    }
  }

  private static string GetTimePeriodName(ContainDateOperator dateOperator)
  {
    switch (dateOperator)
    {
      case ContainDateOperator.Today:
        return StringTable.GetLabel(-535090586);
      case ContainDateOperator.Yesterday:
        return StringTable.GetLabel(-535090396);
      case ContainDateOperator.Tomorrow:
        return StringTable.GetLabel(-535090492);
      case ContainDateOperator.Last7Days:
        return StringTable.GetLabel(-535088812);
      case ContainDateOperator.ThisMonth:
        return StringTable.GetLabel(-535090380);
      case ContainDateOperator.LastMonth:
        return StringTable.GetLabel(-535090412);
      case ContainDateOperator.NextMonth:
        return StringTable.GetLabel(-535090428);
      case ContainDateOperator.ThisWeek:
        return StringTable.GetLabel(-535090522);
      case ContainDateOperator.LastWeek:
        return StringTable.GetLabel(-535090534);
      case ContainDateOperator.NextWeek:
        return StringTable.GetLabel(-535090504);
      default:
        throw EnumMappings.CreateEnumError(dateOperator);
    }
  }

  /// <summary>
  /// Public, and also used per icon by WriteCustomIcon; None has its own label rather than
  /// throwing.
  /// </summary>
  public static string GetIconSetName(SpreadsheetIconStyle iconStyle)
  {
    switch (iconStyle)
    {
      case SpreadsheetIconStyle.ThreeArrows:
        return StringTable.GetLabel(-535089892);
      case SpreadsheetIconStyle.ThreeArrowsGray:
        return StringTable.GetLabel(-535088966);
      case SpreadsheetIconStyle.ThreeFlags:
        return StringTable.GetLabel(-535088910);
      case SpreadsheetIconStyle.ThreeTrafficLights:
        return StringTable.GetLabel(-535088518);
      case SpreadsheetIconStyle.ThreeTrafficLightsRimmed:
        return StringTable.GetLabel(-535089146);
      case SpreadsheetIconStyle.ThreeSigns:
        return StringTable.GetLabel(-535088913);
      case SpreadsheetIconStyle.ThreeSymbolsCircled:
        return StringTable.GetLabel(-535089108);
      case SpreadsheetIconStyle.ThreeSymbols:
        return StringTable.GetLabel(-535089061);
      case SpreadsheetIconStyle.ThreeStars:
        return StringTable.GetLabel(-535089124);
      case SpreadsheetIconStyle.ThreeTriangles:
        return StringTable.GetLabel(-535089029);
      case SpreadsheetIconStyle.FourArrows:
        return StringTable.GetLabel(-535088828);
      case SpreadsheetIconStyle.FourArrowsGray:
        return StringTable.GetLabel(-535088980);
      case SpreadsheetIconStyle.FourRedToBlack:
        return StringTable.GetLabel(-535088930);
      case SpreadsheetIconStyle.FourRatings:
        return StringTable.GetLabel(-535088782);
      case SpreadsheetIconStyle.FourTrafficLights:
        return StringTable.GetLabel(-535089044);
      case SpreadsheetIconStyle.FiveArrows:
        return StringTable.GetLabel(-535088800);
      case SpreadsheetIconStyle.FiveArrowsGray:
        return StringTable.GetLabel(-535088960);
      case SpreadsheetIconStyle.FiveRatings:
        return StringTable.GetLabel(-535088994);
      case SpreadsheetIconStyle.FiveQuarters:
        return StringTable.GetLabel(-535089077);
      case SpreadsheetIconStyle.FiveBoxes:
        return StringTable.GetLabel(-535089143);
      case SpreadsheetIconStyle.None:
        return StringTable.GetLabel(-535089012);
      default:
        throw EnumMappings.CreateEnumError(iconStyle);
    }
  }

  /// <summary>
  /// Context is mapped too, although WriteDataBar calls this only when Direction is not Context.
  /// </summary>
  private static string GetDirectionName(DataBarDirection direction)
  {
    switch (direction)
    {
      case DataBarDirection.Context:
        return StringTable.GetLabel(-535088544);
      case DataBarDirection.LeftToRight:
        return StringTable.GetLabel(-535088239);
      case DataBarDirection.RightToLeft:
        return StringTable.GetLabel(-535088253);
      default:
        throw EnumMappings.CreateEnumError(direction);
    }
  }

  private static string GetAxisPositionName(DataBarAxisPosition axisPosition)
  {
    switch (axisPosition)
    {
      case DataBarAxisPosition.Automatic:
        return StringTable.GetLabel(-535087714);
      case DataBarAxisPosition.Midpoint:
        return StringTable.GetLabel(-535365830);
      case DataBarAxisPosition.None:
        return StringTable.GetLabel(-535672395);
      default:
        throw EnumMappings.CreateEnumError(axisPosition);
    }
  }

  /// <summary>
  /// Format strings for string.Format in WriteContainCondition; each one receives the formatted
  /// text and the first cell.
  /// </summary>
  private static string GetTextFormulaFormat(ContainTextOperator textOperator)
  {
    switch (textOperator)
    {
      case ContainTextOperator.Contains:
        return StringTable.GetLabel(-535087730);
      case ContainTextOperator.NotContains:
        return StringTable.GetLabel(-535087710);
      case ContainTextOperator.BeginsWith:
        return StringTable.GetLabel(-535087679);
      case ContainTextOperator.EndsWith:
        return StringTable.GetLabel(-535087634);
      default:
        throw EnumMappings.CreateEnumError(textOperator);
    }
  }

  /// <summary>
  /// Format strings that receive only the first cell of AppliesTo.
  /// </summary>
  private static string GetBlankErrorFormulaFormat(ContainConditionType conditionType)
  {
    switch (conditionType)
    {
      case ContainConditionType.Blanks:
        return StringTable.GetLabel(-535087860);
      case ContainConditionType.Errors:
        return StringTable.GetLabel(-535087821);
      case ContainConditionType.NoBlanks:
        return StringTable.GetLabel(-535087834);
      case ContainConditionType.NoErrors:
        return StringTable.GetLabel(-535087795);
      default:
        throw EnumMappings.CreateEnumError(conditionType);
    }
  }

  /// <summary>
  /// Returns true when a rule can live only in the extension list, and sets needsBoth when it needs
  /// a base copy plus an extension copy. A data bar never returns true; it only sets needsBoth, for
  /// example when its minimum or maximum is Automatic or its direction is not Context.
  /// </summary>
  private static bool RequiresExtension(FormatCondition condition, out bool needsBoth)
  {
    needsBoth = false;
    switch (condition.ConditionType)
    {
      case FormatConditionType.DataBar:
        {
          DataBarCondition dataBar = (DataBarCondition)condition;
          needsBoth = dataBar.Minimum.Value.ValueType == ConditionalValueType.Automatic
            || dataBar.Maximum.Value.ValueType == ConditionalValueType.Automatic
            || !dataBar.BarStyle.NegativeFillColor.IsEmpty
            || !dataBar.BarStyle.BorderColor.IsEmpty
            || !dataBar.BarStyle.NegativeBorderColor.IsEmpty
            || !dataBar.BarStyle.AxisColor.IsEmpty
            || dataBar.BarStyle.Direction != DataBarDirection.Context
            || dataBar.BarStyle.AxisPosition != DataBarAxisPosition.Automatic;
          return false;
        }
      case FormatConditionType.IconSet:
        {
          SpreadsheetIconStyle iconStyle = ((IconSetCondition)condition).IconStyle;
          // FiveBoxes, ThreeStars and Custom icon sets go only to the extension list; every other
          // icon style stays in the base list.
          return iconStyle == SpreadsheetIconStyle.FiveBoxes || iconStyle == SpreadsheetIconStyle.ThreeStars || iconStyle == SpreadsheetIconStyle.Custom;
        }
      case FormatConditionType.Contain:
        // Only text conditions can require the extension, and only when cuzz(Value, '=') holds; a
        // null Value is replaced before the check.
        if (((ContainCondition)condition).ContainConditionType != ContainConditionType.Text)
          return false;
        return StringHelper.cuzz(((ContainTextCondition)condition).Value ?? string.Empty, '=');
      default:
        return false;
    }
  }

  /// <summary>
  /// Groups entries by AppliesTo and the cpwt() flag, which is stored as the key's pivot flag. When
  /// that flag is set the search is skipped, so each such rule gets a group of its own. Otherwise
  /// the entry joins the first group with an equal key, found by a linear scan, or starts a new
  /// group at the end.
  /// </summary>
  private void AddRule(RuleEntry entry, bool extension)
  {
    List<KeyValuePair<RuleGroupKey, List<RuleEntry>>> groups = extension ? this.oldXmlRules : this.storedXmlRules;
    RuleGroupKey key = new RuleGroupKey(entry.GetRule().AppliesTo, entry.GetRule().cpwt());
    List<RuleEntry> entries = null;
    if (!entry.GetRule().cpwt())
    {
      foreach (KeyValuePair<RuleGroupKey, List<RuleEntry>> group in groups)
      {
        if (group.Key.Equals(key))
        {
          entries = group.Value;
          break;
        }
      }
    }
    if (entries == null)
    {
      entries = new List<RuleEntry>();
      groups.Add(new KeyValuePair<RuleGroupKey, List<RuleEntry>>(key, entries));
    }
    entries.Add(entry);
  }

  /// <summary>
  /// Returns the text before the first ':' or ' '; for example, "B2:D9 F1" gives "B2". With no
  /// separator (index -1), or with one at position 0, the whole string comes back unchanged.
  /// </summary>
  private static string GetFirstCell(string appliesTo)
  {
    int index = appliesTo.IndexOfAny(AppliesToSeparators);
    if (index <= 0)
      return appliesTo;
    return appliesTo.Substring(0, index);
  }

  /// <summary>
  /// Compares appliesTo with ordinal string equality and compares the pivot flag, matching
  /// GetHashCode; AddRule calls Equals directly rather than hashing.
  /// </summary>
  private struct RuleGroupKey : IEquatable<RuleGroupKey>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string appliesTo;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool isPivot;

    public RuleGroupKey(string appliesTo, bool isPivot)
    {
      this.appliesTo = appliesTo;
      this.isPivot = isPivot;
    }

    public string AppliesTo() => this.appliesTo;

    public bool IsPivot() => this.isPivot;

    public bool Equals(RuleGroupKey other) => this.appliesTo == other.appliesTo && this.isPivot == other.isPivot;

    public override bool Equals(object obj)
    {
      if (!(obj is RuleGroupKey key))
        return false;

      return this.Equals(key);
    }

    public override int GetHashCode() => HashBuilder.Combine<int, int>(this.appliesTo.GetHashCode(), this.isPivot.GetHashCode());

    public override string ToString() => string.Format((IFormatProvider) CultureInfo.InvariantCulture, StringTable.GetLabel(-535088203), (object) this.appliesTo, (object) this.isPivot);
  }

  /// <summary>
  /// One placement of a rule in a list; the same rule object can appear in both lists, each time
  /// with its own priority and a possibly shared id.
  /// </summary>
  private sealed class RuleEntry
  {
    private ConditionalFormatRule rule;
    /// <summary>
    /// One-based collection position, or -1 for the extension copy of a rule that sits in both
    /// lists.
    /// </summary>
    private int priority;
    /// <summary>
    /// GUID string that links the base and extension copies; null for rules that go only to the
    /// base list.
    /// </summary>
    private string extensionId;

    public RuleEntry(ConditionalFormatRule format, int index, string extendedId)
    {
      this.SetRule(format);
      this.SetPriority(index);
      this.SetExtensionId(extendedId);
    }

    public ConditionalFormatRule GetRule() => this.rule;
    private void SetRule(ConditionalFormatRule value) => this.rule = value;
    public int GetPriority() => this.priority;
    private void SetPriority(int value) => this.priority = value;
    public string GetExtensionId() => this.extensionId;
    private void SetExtensionId(string value) => this.extensionId = value;
    public override string ToString() => string.Format((IFormatProvider) CultureInfo.InvariantCulture, StringTable.GetLabel(-535088184), (object) this.GetRule(), (object) this.GetPriority(), (object) this.GetExtensionId());
  }
}
