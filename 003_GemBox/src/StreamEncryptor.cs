/*
 * Reads all of a given stream and returns the result as bytes.
 */
using System.IO;

internal interface StreamEncryptor
{
    byte[] ReadAll(Stream stream);
}
