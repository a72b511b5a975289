/*
 * Stores a mode checked against a fixed list of allowed strings and an unchecked label, and hands
 * each visitor-style call back to its argument with this setting.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

internal abstract partial class OptionSetting : ewp
{
	protected OptionSetting()
	{

	}

	static OptionSetting()
	{
		// The empty string counts as a valid mode, so passing string.Empty clears the mode.
		validModes = new string[] { string.Empty, gck.auiz(1401623701), gck.auiz(1401623689), gck.auiz(1401623741), gck.auiz(1401623724) };
	}

	private static bool IsValidMode(string a)
	{
		return Array.IndexOf<string>(validModes, a) >= 0;
	}

	public string GetMode()
	{
		return this.mode;
	}

	[SuppressMessage("Microsoft.Design", "CA1062")]
	public void SetMode(string a)
	{
		// On rejection the current mode stays unchanged.
		if (IsValidMode(a))
		{
			this.mode = a;
		}
		else
		{
			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, gck.auiz(1401623771), a));
		}
	}

	public string GetLabel()
	{
		return this.label;
	}

	public void SetLabel(string a)
	{
		this.label = a;
	}
    /// <summary>
    /// Sealed dispatch: the argument's handler does the work, receiving this setting.
    /// </summary>
    public sealed override ScaledSeriesSet.fav Accept(ScaledSeriesSet a)
    {
        return a.anxb(this);
    }
    public sealed override void Write(ScaledSeriesSet a, sq b)
    {
        a.anwz(b, this);
    }
    public sealed override double Measure(ScaledSeriesSet a)
    {
        return a.anxc(this);
    }
    public sealed override bool Matches(aow a)
    {
        return a.pph(this);
    }
}
