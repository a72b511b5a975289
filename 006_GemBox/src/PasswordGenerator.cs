/*
 * Static helpers for encoding names, random passwords, cryptographic random bytes and string
 * concatenation.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using GemBox.Document;

internal static class PasswordGenerator
{
    public static string GetEncodingName(Encoding encoding)
    {
        if (encoding.CodePage == 932)
        {
            // NOTE: Because .NET and .NET Framework return different result 'encoding.BodyName' value,
            // we need to hard-code '.NET Code Page ID' to 932: https://docs.microsoft.com/en-us/dotnet/api/system.text.encoding.getencoding?view=netframework-4.7.2#system-text-encoding-getencoding(system-int32).

            return ResourceStrings.GetString(-1865058420);
        }

        return encoding.BodyName;
    }

    public static string GeneratePassword(int length)
    {
        if (length is < 1 or > 70) throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865058308), ResourceStrings.GetString(-1865058335));

        var bytes = new byte[length * 2];
        var builder = new StringBuilder();

        while (true)
        {
            FillRandomBytes(bytes, false);

            for (var i = 0; i < bytes.Length; i++)
            {
                var character = (char) bytes[i];

                if ((character is > '*' and < ';') || (character is > '@' and < '[') || (character is > '`' and < '{')) builder.Append(character);
                if (builder.Length == length) return builder.ToString();
            }
        }
    }

    public static string GeneratePassword() => GeneratePassword(15);

    public static void FillRandomBytes(byte[] buffer, bool allowZero)
    {
        var generator = RandomNumberGenerator.Create();

        if (allowZero) generator.GetBytes(buffer);
        else generator.GetNonZeroBytes(buffer);
    }

    public static string ConcatenateStrings(string[] parts)
    {
        var builder = new StringBuilder();

        foreach (var part in parts) builder.Append(part);
        return builder.ToString();
    }
}
