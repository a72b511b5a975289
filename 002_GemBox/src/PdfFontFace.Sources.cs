/*
 * Maps a font name plus simulation flags and an optional family, style, weight and stretch to a
 * PdfFontFace. It first tries an exact lookup by name and simulation. When there is no simulation,
 * it then tries a lookup by name with commas turned into hyphens. Only if both miss does it build
 * a new face. Missing properties come from FontVariant2.ResolveVariant on a normalised name, and
 * the italic and bold simulation flags can override a resolved normal style or a light weight.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Text;

internal static class FontResolver
{
	private static readonly Regex separatorRegex = RegexFactory.Create(@"\s+|[,-]", RegexOptions.None);
	private static readonly Regex wordStartRegex = RegexFactory.Create(@"(?<=^|,|\s|-)[\p{L}\p{M}]", RegexOptions.None);

	public static PdfFontFace ResolveFontFace(string name, FontSimulation simulation, string familyName,
		PdfFontStyle? style, PdfFontWeight? weight, PdfFontStretch? stretch)
	{
		var face = PdfFonts.GetFaceByNameAndSimulation(name, simulation);
		if (face != null)
			return face;

		// Commas become hyphens, so "Arial,Bold" is looked up as "Arial-Bold".
		name = name.Replace(',', '-');
		if (simulation == 0)
		{
			face = PdfFonts.GetFaceByName(name);
			if (face != null)
				return face;
		}
		// Variant resolution runs only when family, style, weight or stretch is still unknown;
		// when all four were given, the values are used as passed.
		if (familyName == null || style == null || weight == null || stretch == null)
		{
			// Each word start gets a "*" prefix before separators are removed, so "Times New Roman"
			// becomes "*Times*New*Roman".
			name = wordStartRegex.Replace(name, match => "*" + match.Value);
			name = separatorRegex.Replace(name, string.Empty);
			// Without an explicit style, italic simulation requests 1 instead of 0. Weight
			// likewise defaults to 700 with bold simulation and 400 without, and stretch defaults
			// to Normal.
			var requestedStyle = new FontStyle2(style.HasValue ? (int)style.Value : ((simulation & FontSimulation.ItalicSimulation) == 0 ? 0 : 1));
			var requestedWeight = new FontWeightValue(weight.HasValue ? (int)weight.Value : ((simulation & FontSimulation.BoldSimulation) == 0 ? 400 : 700));
			var requestedStretch = new FontStretchValue((int)(stretch ?? PdfFontStretch.Normal));
			// The last three arguments are true when style, weight or stretch was passed
			// explicitly or implied by a simulation flag.
			FontVariant2.ResolveVariant(requestedStyle, requestedWeight, requestedStretch, name, name, null, out var resolvedStyle, out var resolvedWeight, out var resolvedStretch, out var resolvedFamilyName, out _,
				style != null || (simulation & FontSimulation.ItalicSimulation) != 0,
				weight != null || (simulation & FontSimulation.BoldSimulation) != 0,
				stretch != null);
			familyName ??= resolvedFamilyName;
			if (style == null)
			{
				style = (PdfFontStyle)resolvedStyle.Value;
				// A resolved Normal style under italic simulation is reported as Oblique.
				if ((simulation & FontSimulation.ItalicSimulation) != 0 && style == PdfFontStyle.Normal)
					style = PdfFontStyle.Oblique;
			}
			if (weight == null)
			{
				weight = (PdfFontWeight)resolvedWeight.GetValue();
				// For example, a resolved weight of 400 with bold simulation becomes Bold, while
				// 600 stays 600.
				if ((simulation & FontSimulation.BoldSimulation) != 0 && (int?)weight <= 400)
					weight = PdfFontWeight.Bold;
			}
			stretch ??= (PdfFontStretch)resolvedStretch.GetValue();
		}

		// After the branch all four values are set, so GetValueOrDefault only unwraps them here.
		return new PdfFontFace(new PdfFontFamily(familyName), style.GetValueOrDefault(), weight.GetValueOrDefault(), stretch.GetValueOrDefault(), (PdfFontFamily)null);
	}
}
