/*
 * Evaluates one argument as text against NumberPattern, a regular expression built by joining five
 * pattern strings from the string table. An argument that fails conversion returns its
 * CodedException error. No match, or an empty match, yields ErrorValue.umy. An empty group 5
 * yields "0". When group 5 equals one of two table labels, the result joins a prefix from group 3
 * with group 4 or a default label. Any other group 5 yields an empty string.
 */
using System;
using System.Text.RegularExpressions;

internal sealed class RegexStringFunction : FunctionBase2, IImageMixer {
    public RegexStringFunction() {
    }

    public static IImageMixer Instance = new RegexStringFunction();
    /// <summary>
    /// LeadingSignPattern and SecondSignPattern load the same label, as do DigitsPattern and
    /// SeparatorPattern.
    /// </summary>
    public static string LeadingSignPattern = StringTable.GetLabel(-535693354);
    public static string DigitsPattern = StringTable.GetLabel(-535693372);
    public static string SecondSignPattern = StringTable.GetLabel(-535693354);
    public static string SeparatorPattern = StringTable.GetLabel(-535693372);
    public static string ExponentPattern = StringTable.GetLabel(-535693342);
    public static Regex NumberPattern = new Regex(string.Concat(LeadingSignPattern, DigitsPattern, SecondSignPattern, SeparatorPattern, ExponentPattern));
    public static int LeadingGroupIndex = 1;
    public static int SignGroupIndex = 2;
    public static int PrefixGroupIndex = 3;
    public static int ExponentGroupIndex = 4;

    public override Expression Evaluate(int row, int column, Expression argument) {
        Expression value;
        try {
            value = ValueConverter3.acfb(argument, row, column);
        } catch (CodedException exception) {
            return exception.Error();
        }
        string text = ValueConverter3.acfi(value);
        Match match = NumberPattern.Match(text);
        bool matched = match.Success && match.Groups[0].Length > 0;
        string result = string.Empty;
        if (matched) {
            string marker = match.Groups[5].Value;
            bool hasMarker = marker.Equals(StringTable.GetLabel(-535599646)) || marker.Equals(StringTable.GetLabel(-535608350));
            if (marker.Length == 0) {
                return new StringPtg(Convert.ToString(0));
            }
            if (hasMarker) {
                string prefix = string.Empty;
                string prefixGroup = match.Groups[PrefixGroupIndex].Value;
                // Group 3 becomes the prefix unless it is empty or equals one specific table
                // label.
                if (prefixGroup.Length != 0 && !prefixGroup.Equals(StringTable.GetLabel(-535608342))) {
                    prefix = prefixGroup;
                }
                string exponent = match.Groups[ExponentGroupIndex].Value;
                // When group 4 is empty, a fixed table label takes its place after the prefix.
                if (exponent.Length != 0) {
                    result = prefix + exponent;
                } else {
                    result = prefix + StringTable.GetLabel(-535703666);
                }
            }
        } else {
            return ErrorValue.umy;
        }
        return new StringPtg(result);
    }

    public Expression Evaluate(Expression[] arguments, EvalContext context) {
        if (arguments.Length != 1) {
            return ErrorValue.umv;
        }
        return Evaluate(context.annb(), context.annc(), arguments[0]);
    }
}
