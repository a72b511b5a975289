/*
 * Builds one right-to-left, case-insensitive regular expression that finds any parameter key
 * between configurable start and end patterns. ReplaceFirst removes the rightmost such occurrence
 * from a string. The constructor prepares a case-insensitive name map that also holds
 * space-stripped and delimiter-suffixed variants of each key, and it records a shared value when
 * every parameter has the same one. ReplaceFirst turns the matched text back into a name, looks up
 * its value and lets an optional filter decide whether to remove it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal sealed partial class TemplateReplacer
{
  private sealed partial class KeyValueReplacer<TValue> : KeyReplacerBase where TValue : struct, IEquatable<TValue>
  {
    private readonly Dictionary<string, TValue> parameters;
    private readonly TValue? values;
    private readonly bool caseSensitive;
    private readonly bool relaxedEndCheck;
    private readonly Regex regExp;

    public KeyValueReplacer(IDictionary<string, TValue> parameters, string delimiter = null, bool? relaxedStartCheck = false, bool? relaxedEndCheck = default(bool?))
    {
      this.values = GetCommonValue(parameters.Values);
      this.parameters = GetCaseSensitiveParameters(parameters, delimiter, out caseSensitive);
      // The start flag wins whenever it is non-null, so with the defaults (false, null) this field
      // is false.
      this.relaxedEndCheck = relaxedStartCheck ?? relaxedEndCheck.GetValueOrDefault();

      var operatorClaws = relaxedStartCheck == true
        ? ""
        : relaxedStartCheck == false
          ? "[ _]"
          : "(?<=\\s|\\()";
      string startPattern = "(" + operatorClaws + ")";

      var relaxedRightCheck = relaxedEndCheck == true
        ? ""
        : relaxedEndCheck == false
          ? "[ _]"
          : "(?=\\s|\\)|$)";
      string endPattern = "(" + relaxedRightCheck + ")";

      var names = new string[this.parameters.Count];
      int index = 0;
      foreach (string key in this.parameters.Keys)
      {
        // Regex.Escape turns a space into an escaped space, which is widened to [ _]. For example,
        // "Page Number" becomes Page[ _]Number.
        names[index++] = "(" + Regex.Escape(key).Replace("\\ ", "[ _]") + ")";
      }

      // The keys are inserted escaped, so regex metacharacters in a key match literally.
      string pattern = "(?<name>" + string.Join("|", names) + ")";

      // RightToLeft makes Replace with a count of 1 hit the last match in the text, and
      // ExplicitCapture keeps only the name group.
      regExp = new Regex(startPattern + pattern + endPattern, RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.RightToLeft | RegexOptions.CultureInvariant);
    }

    public KeyValuePair<string, TValue> ReplaceFirst(ref string text, MatchFilter predicate)
    {
      var length = text.Length;
      var parameter = new KeyValuePair<string, TValue>();

      text = regExp.Replace(
        text,
        m =>
        {
          var mName = caseSensitive ? KeyReplacerBase.SeparatorPattern.Replace(m.Groups["name"].Value, " ") : m.Groups["name"].Value;
          TValue mValue;
          // A shared value skips the lookup. Otherwise, an unknown name leaves mValue as
          // default(TValue).
          if (values.HasValue)
            mValue = values.Value;
          else
            parameters.TryGetValue(mName, out mValue);
          parameter = new KeyValuePair<string, TValue>(mName, mValue);

          if (predicate == null || predicate(ref parameter))
          {
            // Bounding [ _] groups are consumed along with the key, so an interior match leaves
            // one space. For example, "a foo b" with both checks false matches " foo " at index 1,
            // and since 6 is not 7 it becomes "a b".
            return !relaxedEndCheck && m.Index != 0 && m.Index + m.Length != length ? " " : string.Empty;
          }

          // A rejected match keeps its original text and the result is reset, so a default pair
          // means nothing was removed.
          parameter = default(KeyValuePair<string, TValue>);
          return m.Value;
        },
        1);

      return parameter;
    }

    private static TValue? GetCommonValue(IEnumerable<TValue> values)
    {
      TValue? commonValue = default(TValue?);
      foreach (var value in values)
      {
        if (!commonValue.HasValue)
        {
          commonValue = value;
        }
        else if (!value.Equals(commonValue.Value))
        {
          // Sadly all parameters don't have the same value.
          commonValue = null; break;
        }
      }

      return commonValue;
    }

    private static Dictionary<string, TValue> GetCaseSensitiveParameters(IEnumerable<KeyValuePair<string, TValue>> parameters, string delimiter, out bool caseSensitive)
    {
      caseSensitive = delimiter != null;
      var parameterMap = new Dictionary<string, TValue>(StringComparer.InvariantCultureIgnoreCase);

      foreach (var parameter in parameters)
      {
        int i = parameter.Key.IndexOf(' ');

        if (i >= 0)
        {
          caseSensitive = true;

          var name = parameter.Key.Remove(i, 1);
          // Only the first space is dropped, so "a b c" also maps as "ab c". Add throws when two
          // variants collide when case is ignored.
          parameterMap.Add(name, parameter.Value);

          if (delimiter != null)
          {
            parameterMap.Add(name + delimiter, parameter.Value);
            parameterMap.Add(name + " " + delimiter, parameter.Value);
          }
        }

        parameterMap.Add(parameter.Key, parameter.Value);

        if (delimiter != null)
        {
          parameterMap.Add(parameter.Key + delimiter, parameter.Value);
          parameterMap.Add(parameter.Key + " " + delimiter, parameter.Value);
        }
      }

      return parameterMap;
    }
  }
}
