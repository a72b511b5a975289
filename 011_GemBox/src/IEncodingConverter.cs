/*
 * Sizes, encodes and decodes text. GetBytes writes into an existing array, starting at byteIndex.
 */
using System;

internal interface IEncodingConverter
{
	int GetCharByteCount(int charCount);

	int GetByteCount(ReadOnlySpan<char> chars);

	int GetBytes(ReadOnlySpan<char> chars, byte[] bytes, int byteIndex);

	string GetString(byte[] bytes, int index, int count);
}
