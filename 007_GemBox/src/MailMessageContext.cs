/*
 * Holds the shared working state for one mail message: the message, a compound file, lists of
 * attachment ids, MIME entities and encoded and decoded property parts, a header index, a memory
 * buffer, a random number generator, an encoding, a culture, flags and a part count. The
 * constructor creates every piece; most setters are private and called only there, so those
 * references never change afterwards while the collections behind them stay mutable. Encoding,
 * culture, flags and part count have public setters for later adjustment. Dispose releases the
 * buffer, the compound file and the generator.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using GemBox.Email;

/// <exclude/>
internal sealed class MailMessageContext : IDisposable
{
	public MailMessageContext(MailMessage message)
	{
		// Local time is captured once at construction and never updated.
		this.SetTimestamp(DateTime.Now);
		this.SetMessage(message);

		this._compoundFile = new CompoundFile();
		// Must follow creation of the compound file, since the signature info is that file's root
		// directory.
		this.SetSignatureInfo(this._compoundFile.GetRoot());
		// The list is seeded with two fixed ids, so entries added later start at index 2.
		this.SetAttachmentIds(new List<Guid>(new Guid[] { PropertySetIds.MailMessageGuid, PropertySetIds.MailMessageBodyGuid }));
		this.SetMimeEntities(new List<DictionaryNode>());
		this.SetHeaderIndex(new Dictionary<string, int>());
		this.SetBuffer(new MemoryStream());

		this.SetHeaders(new Margins());

		this.SetEncodedParts(new List<PropertyCollection>());
		this.SetDecodedParts(new List<PropertyCollection>());

		// Creates a cryptographic generator owned by this context; Dispose releases it.
		this.SetRandom(RandomNumberGenerator.Create());

		// Defaults to UTF-16 and the caller thread's culture; both can be replaced through their
		// public setters.
		this.SetEncoding(Encoding.Unicode);
		this.SetCulture(CultureInfo.CurrentCulture);
	}

	public DateTime GetTimestamp()
	{
		return _timestamp;
	}

	private void SetTimestamp(DateTime value)
	{
		_timestamp = value;
	}

	public StorageDirectory GetSignatureInfo()
	{
		return _signatureInfo;
	}

	private void SetSignatureInfo(StorageDirectory value)
	{
		_signatureInfo = value;
	}

	public MailMessage GetMessage()
	{
		return _message;
	}

	private void SetMessage(MailMessage value)
	{
		_message = value;
	}

	public List<Guid> GetAttachmentIds()
	{
		return _attachmentIds;
	}

	private void SetAttachmentIds(List<Guid> value)
	{
		_attachmentIds = value;
	}

	public List<DictionaryNode> GetMimeEntities()
	{
		return _mimeEntities;
	}

	private void SetMimeEntities(List<DictionaryNode> value)
	{
		_mimeEntities = value;
	}

	public Dictionary<string, int> GetHeaderIndex()
	{
		return _headerIndex;
	}

	private void SetHeaderIndex(Dictionary<string, int> value)
	{
		_headerIndex = value;
	}

	public MemoryStream GetBuffer()
	{
		return _buffer;
	}

	private void SetBuffer(MemoryStream value)
	{
		_buffer = value;
	}

	public Margins GetHeaders()
	{
		return _headers;
	}

	private void SetHeaders(Margins value)
	{
		_headers = value;
	}

	public List<PropertyCollection> GetEncodedParts()
	{
		return _encodedParts;
	}

	private void SetEncodedParts(List<PropertyCollection> value)
	{
		_encodedParts = value;
	}

	public List<PropertyCollection> GetDecodedParts()
	{
		return _decodedParts;
	}

	private void SetDecodedParts(List<PropertyCollection> value)
	{
		_decodedParts = value;
	}

	public RandomNumberGenerator GetRandom()
	{
		return _random;
	}

	private void SetRandom(RandomNumberGenerator value)
	{
		_random = value;
	}

	public Encoding GetEncoding()
	{
		return _encoding;
	}

	public void SetEncoding(Encoding value)
	{
		_encoding = value;
	}

	public CultureInfo GetCulture()
	{
		return _culture;
	}

	public void SetCulture(CultureInfo value)
	{
		_culture = value;
	}

	/// <summary>
	/// Starts at zero, as nothing in the constructor sets it.
	/// </summary>
	public ushort GetFlags()
	{
		return _flags;
	}

	public void SetFlags(ushort value)
	{
		_flags = value;
	}

	/// <summary>
	/// Starts at zero, as nothing in the constructor sets it.
	/// </summary>
	public int GetPartCount()
	{
		return _partCount;
	}

	public void SetPartCount(int value)
	{
		_partCount = value;
	}

	/// <summary>
	/// Writes the compound file as it stands at the moment of the call; must be called before
	/// Dispose.
	/// </summary>
	public void WriteToEngine(Stream stream)
	{
		_compoundFile.SaveToStream(stream);
	}

	/// <summary>
	/// Disposes only the three resources this context created itself; the message and the other
	/// members are not released here.
	/// </summary>
	public void Dispose()
	{
		this.GetBuffer().Dispose();
		this._compoundFile.Dispose();
		this.GetRandom().Dispose();
	}

	// Fields...

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CompoundFile _compoundFile;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DateTime _timestamp;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private StorageDirectory _signatureInfo;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private MailMessage _message;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private List<Guid> _attachmentIds;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private List<DictionaryNode> _mimeEntities;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dictionary<string, int> _headerIndex;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private MemoryStream _buffer;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Margins _headers;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private List<PropertyCollection> _encodedParts;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private List<PropertyCollection> _decodedParts;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private RandomNumberGenerator _random;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Encoding _encoding;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CultureInfo _culture;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ushort _flags;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _partCount;
}
