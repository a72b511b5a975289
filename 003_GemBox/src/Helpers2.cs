/*
 * Two small helpers: appending the tail of a string from an offset, and taking an array's first
 * element or a default.
 */
using System.Runtime.InteropServices;
using System;

[StructLayout(LayoutKind.Auto)]
internal static class Helpers2
{
    internal static System.Text.StringBuilder AppendSubstring(
               System.Text.StringBuilder built,
               string subject,
               int offset)
    {
        // The offset must lie between 0 and subject.Length; an offset equal to the length appends
        // nothing.
        return built.Append(subject, offset, subject.Length - offset);
    }

    internal static T FirstElementOrDefault<T>(T[] array)
    {
        if (array == null)
        {
            throw new ArgumentNullException();
        }

        // A null array throws, while an empty array yields default(T), such as null or 0.
        if (array.Length != 0)
        {
            return array[0];
        }

        return default(T);
    }
}
