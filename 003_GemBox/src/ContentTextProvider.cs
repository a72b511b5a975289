/*
 * Wraps a selector delegate; SelectText returns whatever the delegate makes of the given Content.
 */
using System;
using GemBox.Spreadsheet.Drawing;

internal sealed class ContentTextProvider : ChartOptionsProvider {
	private readonly Func<object, string> m_selector;

	internal ContentTextProvider(Func<object, string> a) {
		m_selector = a;
	}

	public string SelectText(Content a) => m_selector(a);
}
