using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
// Represents a header with a subject and a date.
internal sealed class TypedHeader : HeaderEditor {
	private SizedNode<string> subject;

	private SizedNode<DateTime> date;

	public TypedHeader(GemBox.Email.Mime.Header header)
		: base(false, header)
	{
	}

	// Gets the subject.
	public string GetSubject() {
		return this.subject.GetItem();
	}

	// Sets the subject.
	public void SetSubject(string value) {
		if(string.IsNullOrEmpty(value)) {
			throw new ArgumentException("Value \'{0}\' is invalid.", "value");
		}
		this.ReplaceItem<string>(this.subject, value);
	}

	// Gets the date.
	public DateTime GetDate() {
		return this.date.GetItem();
	}

	// Sets the date.
	public void SetDate(DateTime value) {
		this.ReplaceItem<DateTime>(this.date, value);
	}

	// Binds the subject to the specified node.
	public void BindSubject(SizedNode<string> value) {
		this.subject = value;
	}

	// Binds the date to the specified node.
	public void BindDate(SizedNode<DateTime> value) {
		this.date = value;
	}
}
