using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using GemBox.Document;

internal sealed class DocumentStateException : InvalidOperationException {

	public DocumentStateException(string message)
		: base(message) { }

	public DocumentStateException() { }
}
