/*
 * Splits a text into named parts with one compiled, culture-invariant regular expression whose
 * group names come from ResourceStrings. Parse returns null when the pattern does not match. On a
 * match it copies the prefix, key, path and format groups into a new instance and takes the
 * argument from one of two alternative groups. The setters are private, so values are fixed once
 * Parse returns.
 */
using System.Text.RegularExpressions;

internal sealed class FieldSpec
{
    /// <summary>
    /// Built once and shared by every Parse call, so the pattern is compiled only once.
    /// </summary>
    private static readonly Regex regex = new Regex(ResourceStrings.GetString(-1865337914), RegexOptions.CultureInvariant | RegexOptions.Compiled);

    private string key;

    private string argument;

    private string prefix;

    private string path;

    private string format;

    private bool isEmpty;

    public string GetKey() => key;

    private void SetKey(string value) => key = value;

    public string GetArgument() => argument;

    private void SetArgument(string value) => argument = value;

    public string GetPrefix() => prefix;

    private void SetPrefix(string value) => prefix = value;

    public string GetPath() => path;

    private void SetPath(string value) => path = value;

    public string GetFormat() => format;

    private void SetFormat(string value) => format = value;

    public bool GetIsEmpty() => isEmpty;

    private void SetIsEmpty(bool value) => isEmpty = value;

    public static FieldSpec Parse(string text)
    {
        var match = regex.Match(text);

        if (match.Success)
        {
            var quotedNameMatchValue = match.Groups[ResourceStrings.GetString(-1865338216)];
            var lastNameMatchValue = match.Groups[ResourceStrings.GetString(-1865338124)];
            // The second group is used only when the first did not participate, has an empty
            // value, and the second did participate; that case also sets isEmpty.
            var isLastName = !quotedNameMatchValue.Success && string.IsNullOrEmpty(quotedNameMatchValue.Value) && lastNameMatchValue.Success;

            var result = new FieldSpec();
            result.SetPrefix(match.Groups[ResourceStrings.GetString(-1865338142)].Value);
            result.SetKey(match.Groups[ResourceStrings.GetString(-1865338170)].Value);
            result.SetPath(match.Groups[ResourceStrings.GetString(-1865338573)].Value);
            result.SetArgument(isLastName ? lastNameMatchValue.Value : quotedNameMatchValue.Value);
            result.SetIsEmpty(isLastName);

            result.SetFormat(match.Groups[ResourceStrings.GetString(-1865338601)].Value);

            return result;
        }
        else
        {
            // A non-matching text gives null, not an exception, so callers must check the result.
            return null;
        }
    }
}
