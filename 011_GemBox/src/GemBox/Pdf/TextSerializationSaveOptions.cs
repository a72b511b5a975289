/*
 * Defines save options that write a text serialization of a document's pages instead of a PDF
 * file. Save opens a write context for the duration of the call, builds serialization options from
 * IsCompact, ReferenceText and IgnoreHashCheck, and passes the pages selected by PageNumber and
 * PageCount to PageExtensions.SaveToTargetOrDelete.
 */
using System.IO;

namespace GemBox.Pdf;

internal sealed class TextSerializationSaveOptions : SaveOptions2
{
	public TextSerializationSaveOptions()
		: base() { }

	public bool IsCompact { get; set; } = true;
	public int PageCount { get; set; } = int.MaxValue;

	public string? ReferenceText { get; set; }
	public bool IgnoreHashCheck { get; set; } = false;

	public int PageNumber { get; set; }

	internal override void Save(Document2 document, Stream stream, string? path)
	{
		// The using declaration disposes the context when Save returns, after the pages have been
		// written.
		using var writeContext = new PdfWriteContext(document, this,
			PdfSaveMode.Internal, PdfNameScope.Names, IMetricsSource.Screen, false, false);
		PageExtensions.SaveToTargetOrDelete(
			new TextSerializationOptions(
				new TextWriterOptions(new DrawingSurface(null, PdfTextEncoding.Default), false, false, false),
				IsCompact, ReferenceText, IgnoreHashCheck
			),
			PageExtensions.GetPages(document, PageNumber, PageCount),
			stream, path, false);
	}
}
