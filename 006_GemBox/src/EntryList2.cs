/*
 * List of CmsSignature entries in which every AddEntry overload funnels into the four-argument
 * form.
 */
using System.Collections.Generic;

internal sealed class EntryList2<T> : List<CmsSignature<T>>
{
	public EntryList2()
	{
	}

	/// <summary>
	/// When omitted, overriddenOptions defaults to options and hints defaults to null.
	/// </summary>
	public void AddEntry(DecodeOptions options, T value) =>
		this.AddEntry(options, value, options);

	public void AddEntry(DecodeOptions options, T value, DecodeOptions overriddenOptions) =>
		this.AddEntry(options, value, overriddenOptions, null);

	public void AddEntry(DecodeOptions options, T value, DecodeHints hints) =>
		this.AddEntry(options, value, options, hints);

	public void AddEntry(DecodeOptions options, T value, DecodeOptions overriddenOptions, DecodeHints hints) =>
		this.Add(new CmsSignature<T>(options, value, overriddenOptions, hints));
}
