/*
 * Resolves an Encoding from a name. When the name is not recognized and alternatives are allowed,
 * it rewrites the name in a few resource-defined ways and tries again. A failure that reaches the
 * final strict attempt surfaces as a FormatException carrying the original message.
 */
using System;
using System.Globalization;
using System.Text;

static class EncodingResolver
{
    public static Encoding GetEncoding(string name, bool tryAlternatives)
    {
        try
        {
            return Encoding.GetEncoding(name);
        }
        catch (ArgumentException exception)
        {
            if (!tryAlternatives)
            {
                throw new FormatException(exception.Message);
            }
            // A resource-defined substring is removed first, so every alternative below sees the
            // stripped name.
            name = name.Replace(StringResources.GetString(1104334584), string.Empty);
            if (name.StartsWith(StringResources.GetString(1104264833), StringComparison.OrdinalIgnoreCase) && int.TryParse(name.Substring(2), NumberStyles.Integer, CultureInfo.InvariantCulture, out int codePage))
            {
                // The text from position 2 onward is parsed as an integer, and its absolute value
                // is used as a code page number.
                return Encoding.GetEncoding(Math.Abs(codePage));
            }
            else if (name.StartsWith(StringResources.GetString(1104264840), StringComparison.OrdinalIgnoreCase))
            {
                return Encoding.GetEncoding(name[3] == '-' ? name.ToLowerInvariant() : StringResources.GetString(1104264882) + name.Substring(3));
            }
            else if (name.StartsWith(StringResources.GetString(1104264871), StringComparison.OrdinalIgnoreCase))
            {
                return Encoding.GetEncoding(name[3] == '-' ? name.ToLowerInvariant() : StringResources.GetString(1104264873) + name.Substring(3));
            }
            // Retries the stripped name strictly. With tryAlternatives false, this call either
            // returns or throws FormatException, so the recursion stops after one level.
            return GetEncoding(name, false);
        }
    }
}
