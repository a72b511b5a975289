/*
 * Declares an empty sealed class with no members or behavior.
 */
using System.Buffers;
using System.Runtime.CompilerServices;
using GemBox;
using GemBox.Spreadsheet;

internal sealed class ReservedContext
{
}
