/*
 * Makes one object the content-range subscriber of a PdfDocument2 and of every element passed to
 * Attach, for the scope's lifetime. Dispose detaches the document, then clears each attached
 * element's content range and subscriber. Because the document field is nulled first, a second
 * Dispose does nothing.
 */
using System;
using System.Collections.Generic;

internal sealed class BindingScope : IDisposable
{
	readonly List<IHaveContentRange> subscribed = new List<IHaveContentRange>();

	PdfDocument2 documentElement;

	public BindingScope(PdfDocument2 documentElement)
	{
		this.documentElement = documentElement;
		this.documentElement.ContentRangeSubscriber = this;
	}

	public void Attach(IHaveContentRange element)
	{
		subscribed.Add(element);
		element.SetContentRangeSubscriber(this);
	}

	public void Dispose()
	{
		if (documentElement is null)
			return;

		documentElement.ContentRangeSubscriber = null;
		documentElement = null;

		foreach (var element in subscribed)
		{
			element.SetContentRange(null);
			element.SetContentRangeSubscriber(null);
		}

		subscribed.Clear();
	}
}
