/*
 * Base description of an allowed PDF value: its accepted types, its options and the options used
 * when setting it, plus a help link built from a page number and a version flag that subclasses
 * may override.
 */
using System;
using System.Diagnostics;

#nullable enable

namespace GemBox.Pdf.Objects {

internal abstract class PdfValueInfo {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int page;

	public PdfValueTypes Type { get; }
	public PdfValueOptions Options { get; }
	public PdfValueOptions SetOptions { get; }
	protected virtual bool IsVersion2 => false;

	public string Link => Messages.GetHelpLink(this.page, IsVersion2);

	protected PdfValueInfo(PdfValueTypes type, PdfValueOptions options, PdfValueOptions setOptions, int page) {
		Type = type;
		Options = options;
		SetOptions = setOptions;
		this.page = page;
	}
}}
