/*
 * Writer contract for indexed text entries and for substrings given by start and length, plus
 * Flush.
 */
using System.Runtime.CompilerServices;

internal interface IEntryWriter
{
    void WriteEntry(
        int index,
        string text
    );

    void WriteStringRange(
        string text,
        int start,
        int length
    );

    void Flush();
}
