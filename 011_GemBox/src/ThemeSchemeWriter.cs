/*
 * Builds or loads a ThemeColorScheme and writes it back. InitFromSchemeId fills two names chosen
 * by the context's scheme Guid. ReadScheme parses the stored scheme. ReadSchemeOrDefault falls
 * back to the Guid when parsing fails. WriteScheme writes whatever Scheme holds.
 */
using System;

internal sealed class ThemeSchemeWriter : ColorSchemeWriterBase
{
	public ThemeColorScheme Scheme { get; private set; }

	public void InitFromSchemeId(SchemeContext context)
	{
		Guid schemeId = context.bfrs().blop();
		this.Scheme = new ThemeColorScheme();

		// Each of the three known Guids sets a pair of decoded strings. Any other Guid throws
		// NotSupportedException before kvt runs.
		if (schemeId == SchemeGuids.KnownSchemeGuids.vwq)
		{
			this.Scheme.btuz(StringDecoder.bfzi(-757154183));
			this.Scheme.btvf(StringDecoder.bfzi(-757154161));
		}
		else if (schemeId == SchemeGuids.KnownSchemeGuids.vws)
		{
			this.Scheme.btuz(StringDecoder.bfzi(-757154151));
			this.Scheme.btvf(StringDecoder.bfzi(-757154151));
		}
		else if (schemeId == SchemeGuids.KnownSchemeGuids.vwr)
		{
			this.Scheme.btuz(StringDecoder.bfzi(-757154140));
			this.Scheme.btvf(StringDecoder.bfzi(-757154115));
		}
		else
		{
			throw new NotSupportedException();
		}

		this.kvt(context);
	}

	public void ReadScheme(SchemeContext context)
	{
		this.Scheme = new ThemeColorScheme();
		this.kvu(context, this.Scheme, StringDecoder.bfzi(-757154085));
	}

	public void ReadSchemeOrDefault(SchemeContext context)
	{
		this.Scheme = new ThemeColorScheme();

		if (!this.kvv(context, this.Scheme, StringDecoder.bfzi(-757154085)))
			this.InitFromSchemeId(context);
	}

	public override void WriteScheme(SchemeContext context)
	{
		// Nothing is written until one of the three setup methods has run.
		if (this.Scheme != null)
			this.kvt(context, (ColorSchemeBase)this.Scheme, StringDecoder.bfzi(-757154085));
	}
}
