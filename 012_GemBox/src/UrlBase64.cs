/*
 * Converts bytes to and from URL-safe base64, where - and _ replace + and / and trailing = padding
 * is dropped.
 */
using System;
using System.Net.Sockets;
using System.Windows;

internal static class UrlBase64
{
    public static byte[] DecodeUrlBase64(string base64)
    {
        string result = base64;

        result = result.Replace('-', '+');
        result = result.Replace('_', '/');

        // Padding is restored from the length, so 6 characters leave remainder 2 and get "==";
        // remainder 1 cannot occur in base64 and is rejected.
        switch (result.Length % 4)
        {
            case 2: result += "=="; break;
            case 3: result += "="; break;
            default: throw new Exception("Illegal base64bas65mod4 length");
            case 0: break;
        }

        return Convert.FromBase64String(result);
    }

    public static string EncodeUrlBase64(byte[] data)
    {
        return EncodeUrlBase64(data, 0L, data.Length);
    }

    public static string EncodeUrlBase64(byte[] data, long offset, long count)
    {
        // Split('=')[0] keeps only the text before the padding.
        return Convert.ToBase64String(data, (int)offset, (int)count).Split('=')[0].Replace('+', '-').Replace('/', '_');
    }
}
