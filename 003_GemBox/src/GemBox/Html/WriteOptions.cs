/*
 * Flags for writing HTML; DisableFormatting is one bit, so options combine with bitwise OR.
 */
namespace GemBox.Html;

[Flags]
internal enum WriteOptions
{
    None = 0,
    DisableFormatting = 0x1
}
