using System.Diagnostics;

namespace GemBox.Pdf.Content;

/// <summary>
/// Gives a view of clip state; every read and write goes through the provider, so it holds no value
/// itself.
/// </summary>
internal sealed class PdfClipFormat
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IPdfContentFormatProvider provider;

	internal PdfClipFormat(IPdfContentFormatProvider provider)
	{
		this.provider = provider;
	}

	public bool IsApplied
	{
		// ISO 32000-2:2020, 8.5.4 Clipping path operands.
		get => provider.ClipIsApplied;

		// ISO 32000-2:2020, 8.5.4 Clipping path operands, Table 62 — Path-painting operators.
		set => provider.ClipIsApplied = value;
	}

	public PdfFillRule Rule
	{
		// ISO 32000-2:2020, 8.5.3.3 Nonzero winding number rule, 8.5.3.4 Even-odd rule.
		get => provider.ClipRule;

		// ISO 32000-2:2020, 8.5.4 Clipping path operands, Table 62 — Path-painting operators.
		set => provider.ClipRule = value;
	}

	/// <summary>
	/// With no source, resets to no clipping and the nonzero winding rule, so stale clip settings
	/// never carry over.
	/// </summary>
	internal static void SetData(IPdfContentFormatProvider provider, IPdfContentFormatProvider? clipFormatProvider)
	{
		if (clipFormatProvider != null)
		{
			provider.ClipIsApplied = clipFormatProvider.ClipIsApplied;
			provider.ClipRule = clipFormatProvider.ClipRule;
		}
		else
		{
			provider.ClipIsApplied = false;
			provider.ClipRule = PdfFillRule.NonzeroWindingNumber;
		}
	}

	/// <summary>
	/// A null clipFormat takes the reset branch of the other overload.
	/// </summary>
	internal static void SetData(IPdfContentFormatProvider provider, PdfClipFormat? clipFormat) => SetData(provider, clipFormat?.provider);
}
