/*
 * Holds the mutable state for parsing one content part under a StorageDirectory parent: its
 * encoding, headers, raw data, the resulting ContentEntity, nesting depth, completion and active
 * flags, and the content type that classifies the part. Every field is reached through plain
 * get/set pairs, so callers decide the order in which values are filled in. The constructor fixes
 * the parent and starts with an empty encodings list. The three Is...Content tests are derived
 * from the content type alone.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GemBox.Email.Mime;

internal sealed class ContentParseState
{
	private StorageDirectory _parent;
	private Encoding _encoding;
	private List<Guid> _contentIds;
	private List<DictionaryNode> _headers;
	private byte[] _data;
	private ContentEntity _entity;
	private bool _isComplete;
	private int _depth;
	private List<Encoding> _encodings;
	private string _contentType;
	/// <summary>
	/// Starts true, so a new state counts as active until SetActive(false) is called.
	/// </summary>
	private bool _isActive = true;

	public ContentParseState(StorageDirectory parent)
	{
		this.SetParent(parent);
		// Only the encodings list is created here; GetContentIds and GetHeaders return null until
		// their setters run.
		this.SetEncodings(new List<Encoding>());
	}

	public StorageDirectory GetParent() => this._parent;

	private void SetParent(StorageDirectory parent) => this._parent = parent;

	public Encoding GetEncoding() => this._encoding;

	public void SetEncoding(Encoding encoding) => this._encoding = encoding;

	public bool IsActive() => this._isActive;

	public void SetActive(bool isActive) => this._isActive = isActive;

	public List<Guid> GetContentIds() => this._contentIds;

	public void SetContentIds(List<Guid> contentIds) => this._contentIds = contentIds;

	public List<DictionaryNode> GetHeaders() => this._headers;

	public void SetHeaders(List<DictionaryNode> headers) => this._headers = headers;

	public byte[] GetData() => this._data;

	public void SetData(byte[] data) => this._data = data;

	public ContentEntity GetEntity() => this._entity;

	public void SetEntity(ContentEntity entity) => this._entity = entity;

	public bool IsComplete() => this._isComplete;

	public void SetComplete(bool isComplete) => this._isComplete = isComplete;

	public int GetDepth() => this._depth;

	public void SetDepth(int depth) => this._depth = depth;

	public List<Encoding> GetEncodings() => this._encodings;

	public void SetEncodings(List<Encoding> encodings) => this._encodings = encodings;

	public string GetContentType() => this._contentType;

	public void SetContentType(string contentType) => this._contentType = contentType;

	/// <summary>
	/// This is an exact, case-sensitive comparison against a pooled value, and a null content type
	/// yields false.
	/// </summary>
	public bool IsMultipartContent() => this.GetContentType() == StringPool.GetString(-1530327847);

	public bool IsMessageType() => this.GetContentType() == StringPool.GetString(-1530327818);

	/// <summary>
	/// True when either comparison matches; both read GetContentType, so the result follows every
	/// SetContentType call.
	/// </summary>
	public bool IsCompositeContent() => this.IsMultipartContent() || this.IsMessageType();
}
