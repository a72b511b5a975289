/*
 * Provides static helpers for the library: a socket connect bounded by a timeout, random bytes, a
 * byte-pattern search, invariant-culture number text, string joining, and mapping between file
 * names and mail or calendar formats. The helpers keep no shared state, so each call stands alone.
 * AppendCalendarExtension appends the same pooled string that GetCalendarFormat accepts first, so
 * a name it completes maps back to Ical.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Net;
using System.Net.Sockets;

using GemBox.Email;
using GemBox.Email.Calendar;
using GemBox.Email.Mime;

internal static partial class CommonUtilities
{
    internal static void ConnectWithTimeout(Socket socket, IPAddress address, int port, int timeout)
    {
        var asyncResult = socket.BeginConnect(address, port, null, null);
        // WaitOne blocks for at most timeout milliseconds, and Connected alone decides the
        // outcome, so any connection not established by then closes the socket and ends in a
        // TimeoutException.
        asyncResult.AsyncWaitHandle.WaitOne(timeout);

        if (socket.Connected)
        {
            socket.EndConnect(asyncResult);
        }
        else
        {
            socket.Close();
            throw new TimeoutException(StringPool.GetString(-1530324295) + address.ToString() + StringPool.GetString(-1530269235) + IntToInvariantString(port) + StringPool.GetString(-1530324259));
        }
    }

    /// <summary>
    /// Both branches use the cryptographic generator; when cryptoRandom is false, GetNonZeroBytes
    /// ensures no byte in the buffer is zero.
    /// </summary>
    internal static void FillRandomBytes(byte[] buffer, bool cryptoRandom)
    {
        using (var randomGenerator = RandomNumberGenerator.Create())
        {
            if (cryptoRandom)
                randomGenerator.GetBytes(buffer);
            else
                randomGenerator.GetNonZeroBytes(buffer);
        }
    }

    internal static byte[] CreateRandomBytes(int count, bool cryptoRandom)
    {
        var buffer = new byte[count];
        FillRandomBytes(buffer, cryptoRandom);
        return buffer;
    }

    /// <summary>
    /// Returns the index of the first occurrence of search between start (inclusive) and end
    /// (exclusive), or -1. For buffer "aab" and search "ab", the second a fails against b, the scan
    /// resumes at index 1, and the match ends at index 2, giving 2 - 2 + 1 = 1.
    /// </summary>
    internal static int FindBytePattern(byte[] buffer, int start, int end, byte[] search)
    {
        int i = 0;

        while (start < end)
        {
            if (buffer[start] == search[i])
            {
                // When i reaches the pattern length, start sits on the last matched byte, so the
                // match began search.Length - 1 bytes earlier.
                if (++i == search.Length)
                    return start - search.Length + 1;
            }
            else if (i > 0)
            {
                // After a partial match, the search starts again one byte after where that match
                // began, so a match that overlaps the partial one is not skipped.
                start -= i - 1;
                i = 0;
                continue;
            }

            start++;
        }

        return -1;
    }

    /// <summary>
    /// Invariant culture keeps the text independent of the thread culture, and ParseInt and
    /// ParseLong read the same form back.
    /// </summary>
    internal static string IntToInvariantString(int value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    internal static int ParseInt(string value)
    {
        return int.Parse(value, CultureInfo.InvariantCulture);
    }

    internal static long ParseLong(string value)
    {
        return long.Parse(value, CultureInfo.InvariantCulture);
    }

    internal static string Identity(string value)
    {
        return value;
    }

    /// <summary>
    /// Each value is followed by separator, and the last separator is cut off: "a","b" with ","
    /// builds "a,b," and returns "a,b". No values give an empty string.
    /// </summary>
    internal static string JoinWithSeparator(string separator, IEnumerable<string> values)
    {
        var sb = new StringBuilder();
        foreach (var value in values)
        {
            sb.Append(value);
            sb.Append(separator);
        }

        if (sb.Length == 0)
            return string.Empty;

        return sb.ToString(0, sb.Length - separator.Length);
    }

    internal static string ConcatStrings(string[] values)
    {
        var sb = new StringBuilder();
        foreach (var value in values)
            sb.Append(value);

        return sb.ToString();
    }

    internal static void AppendMailExtension(ref string fileName, MailMessageFormat format)
    {
        // A name that already has an extension is left unchanged.
        if (string.IsNullOrEmpty(Path.GetExtension(fileName)))
            fileName += StringPool.GetString(-1530292807) + format.ToString().ToLowerInvariant();
    }

    internal static void AppendCalendarExtension(ref string fileName, CalendarFormat calendarFormat)
    {
        if (string.IsNullOrEmpty(Path.GetExtension(fileName)))
        {
            // Any format other than Ical throws, but only when the name lacks an extension.
            if (calendarFormat == CalendarFormat.Ical)
                fileName += StringPool.GetString(-1530324218);
            else
                throw new ArgumentException(StringPool.GetString(-1530324199));
        }
    }

    internal static string GetFileName(string fileName)
    {
        if (fileName != null)
        {
            int endIndex = fileName.Length;

            // Scans backwards for the last backslash, slash or colon and returns what follows it,
            // so "c:\mail\a.eml" gives "a.eml"; null, or a name with none of these, is returned
            // unchanged.
            for (int i = endIndex; --i >= 0;)
            {
                var ch = fileName[i];
                if (ch == '\\' || ch == '/' || ch == ':')
                    return fileName.Substring(i + 1, endIndex - i - 1);
            }
        }

        return fileName;
    }

    internal static MailMessageFormat GetMailMessageFormat(string fileName)
    {
        // Lowering the extension makes the match ignore case; an unknown extension throws
        // ArgumentException.
        var extension = Path.GetExtension(fileName).ToLowerInvariant();
        if (extension == StringPool.GetString(-1530324165))
            return MailMessageFormat.Msg;
        if (extension == StringPool.GetString(-1530324146) || extension == StringPool.GetString(-1530324159))
            return MailMessageFormat.Mhtml;
        if (extension == StringPool.GetString(-1530324138))
            return MailMessageFormat.Eml;
        if (extension == StringPool.GetString(-1530324119))
            return MailMessageFormat.Mbox;

        throw new ArgumentException(StringPool.GetString(-1530324099), StringPool.GetString(-1530324093));
    }

    internal static CalendarFormat GetCalendarFormat(string fileName)
    {
        var extension = Path.GetExtension(fileName).ToLowerInvariant();
        if (extension == StringPool.GetString(-1530324218) ||
            extension == StringPool.GetString(-1530324074) ||
            extension == StringPool.GetString(-1530324054) ||
            extension == StringPool.GetString(-1530324035))
            return CalendarFormat.Ical;

        throw new ArgumentException(StringPool.GetString(-1530324099), StringPool.GetString(-1530324018));
    }

    internal static byte[] SubArray(byte[] buffer, int index, int count)
    {
        var result = new byte[count];
        Buffer.BlockCopy(buffer, index, result, 0, count);
        return result;
    }

    internal static void CopyBytes(byte[] destination, byte[] source, int offset)
    {
        Buffer.BlockCopy(source, 0, destination, offset, source.Length);
    }

    internal static string AppendNumber(string value, int number)
    {
        return value + number.ToString(StringPool.GetString(-1530327589), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Any exception from getMethod is swallowed, leaving false and default(T).
    /// </summary>
    internal static bool TryInvoke<T>(Func<T> getMethod, out T result)
    {
        try
        {
            result = getMethod();
            return true;
        }
        catch
        {
            result = default(T);
            return false;
        }
    }

}
