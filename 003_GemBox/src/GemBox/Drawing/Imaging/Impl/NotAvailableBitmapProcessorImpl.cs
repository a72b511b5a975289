/*
 * Stands in for a backend that cannot be used: IsAvailable is false, and Name and Link come from
 * the constructor. Every creation and shrink method throws NotSupportedException, while the
 * inherited Try methods still return false.
 */
namespace GemBox.Drawing.Imaging.Impl;

using System;
using System.IO;

internal sealed class NotAvailableBitmapProcessorImpl : BitmapProcessorImpl
{
	public override string Name { get; }

	public override string Link { get; }

	public override bool IsAvailable => false;

	public NotAvailableBitmapProcessorImpl(string name, string link)
	{
		this.Name = name;
		this.Link = link;
	}

	public override BitmapDecoder CreateDecoder(Stream stream) => throw new NotSupportedException();

	public override bool CanEncodeTo(BitmapEncodingFormat encodingFormat) => throw new NotSupportedException();

	public override BitmapEncoder CreateEncoder(Stream stream, BitmapEncodingFormat encodingFormat) => throw new NotSupportedException();

	public override Stream Shrink(Stream stream, double width, double height, double dpi) => throw new NotSupportedException();
}
