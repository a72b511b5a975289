/*
 * Contract that maps an input byte array to an output byte array.
 */
using System.Runtime.CompilerServices;

internal interface IByteTransform2
{
    byte[] Transform(byte[] data);
}
