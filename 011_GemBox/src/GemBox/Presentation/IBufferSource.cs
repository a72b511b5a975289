/*
 * Declares one member that hands callers a byte Buffer2.
 */
namespace GemBox.Presentation;

internal interface IBufferSource
{
    Buffer2<byte> GetBuffer();
}
