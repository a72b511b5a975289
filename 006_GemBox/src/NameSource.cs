/*
 * Builds barcode text: ValidateAndBuild checks the stored text and rebuilds it through
 * Ean13Barcode, while the other members build a fresh Ean13Barcode from the current text on each
 * call.
 */
using System;
using System.Collections.Generic;

internal sealed class NameSource : ValidatedText, IBarcodeEncoder, IBarcodeOptions
{
	public NameSource(string url)
	{
		this.cewq = url;
	}

	private string ValidateAndBuild()
	{
		if (!this.cewq.StartsWith(ResourceStrings.GetString(-1865222305)))
		{
			this.Fail(ResourceStrings.GetString(-1865233905));
		}
		if (!ValidatedText.IsValid(this.cewq))
		{
			this.Fail(ResourceStrings.GetString(-1865233854));
		}
		Ean13Barcode barcode = new Ean13Barcode(this.cewq);
		// The text is overwritten with the barcode's description, so later calls see the rewritten
		// value.
		this.cewq = barcode.GetDescription();
		return barcode.GetName();
	}

	protected override string BuildName()
	{
		return this.ValidateAndBuild();
	}

	public IList<GuardPattern> __n1caade969735a5e89eb7344e()
	{
		Ean13Barcode barcode = new Ean13Barcode(this.cewq);
		return barcode.__n1caade969735a5e89eb7344e();
	}

	public IList<int> GetIndices()
	{
		Ean13Barcode barcode = new Ean13Barcode(this.cewq);
		return barcode.GetIndices();
	}
}
