/*
 * ValueDescriptor2 pairs an ObjectType key with two PdfRequirement values and builds its text from
 * a message id when asked. RecordWriter2 writes indirect objects to a wrapped stream and reports
 * where each one starts.
 */
using System;
using System.Diagnostics;
using System.IO;

internal abstract class ValueDescriptor2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int messageId;
	private readonly ObjectType key;
	private readonly PdfRequirement first;
	private readonly PdfRequirement second;

	protected ValueDescriptor2(ObjectType key, PdfRequirement first, PdfRequirement second, int messageId)
	{
		this.key = key;
		this.first = first;
		this.second = second;
		this.messageId = messageId;
	}

	public ObjectType GetKey()
	{
		return key;
	}

	public PdfRequirement GetFirst()
	{
		return first;
	}

	public PdfRequirement GetSecond()
	{
		return second;
	}

	/// <summary>
	/// Subclasses override this so that GetDescription requests the extended message text.
	/// </summary>
	protected virtual bool IncludeExtendedText()
	{
		return false;
	}

	public string GetDescription()
	{
		return MessageFormatter.Format(messageId, IncludeExtendedText());
	}
}

internal sealed class RecordWriter2 : StreamWriterBase
{
	internal RecordWriter2(Stream stream, BufferStateBase state)
		: base(new StreamWrapper(stream, true), state)
	{
	}

	protected override void InsertItem(ExpressionBase item)
	{
		throw new NotSupportedException();
	}

	internal long AppendAndGetOffset(PdfIndirectObject obj)
	{
		// Pending output is flushed first, so the position read next is where this object's bytes
		// begin.
		FlushPending();
		long offset = GetPosition();
		WriteObject(obj);
		EndObject(obj);
		return offset;
	}
}
