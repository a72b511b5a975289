using System;
using System.Collections.Generic;
using System.IO;
using GemBox.DrawingML;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

/// <summary>
/// The cached flag, the URI and the data are set separately. An implementation decides how they
/// relate to each other.
/// </summary>
internal interface IRemoteResource
{
	bool IsCached();
	void SetCached(bool value);
	Uri GetUri();
	void SetUri(Uri value);
	byte[] GetData();
	void SetData(byte[] value);
}
