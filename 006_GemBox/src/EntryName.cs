/*
 * Describes one stored entry with a comparable identity, whose name, payload, nonce, offset,
 * length, timestamp, flags, priority, status, color, context and identifier are read and set
 * through getter and setter pairs. LoadFrom fills an entry from a stream for a given
 * FormatVersion, and WriteTo writes it to a stream.
 */
using System;
using System.IO;

internal interface EntryName : IComparable, Entry2
{
	int GetSequenceNumber();

	void SetSequenceNumber(int value);

	byte[] GetPayload();

	void SetPayload(byte[] value);

	/// <summary>
	/// Signature and display name have getters only, so this interface cannot set them.
	/// </summary>
	byte[] GetSignature();

	string GetDisplayName();

	int GetRevision();

	void SetRevision(int value);

	byte[] GetNonce();

	void SetNonce(byte[] value);

	string GetName();

	ushort GetFlags();

	void SetFlags(ushort value);

	void LoadFrom(Stream stream, FormatVersion version);

	int GetOffset();

	void SetOffset(int value);

	void SetName(string value);

	int GetLength();

	void SetLength(int value);

	long GetTimestamp();

	void SetTimestamp(long value);

	int GetPriority();

	void SetPriority(int value);

	int GetStatus();

	void SetStatus(int value);

	TextColor GetTextColor();

	void SetTextColor(TextColor value);

	CompoundStorageKind GetContext();

	void SetContext(CompoundStorageKind value);

	Guid GetIdentifier();

	void SetIdentifier(Guid value);

	void WriteTo(Stream stream);
}
