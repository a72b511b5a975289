/*
 * Names the four URL-matching functions of a CSS @document rule.
 */
namespace GemBox.Pdf.External.Svg.ExCSS
{
	internal enum DocumentFunction
	{
		Url,
		UrlPrefix,
		Domain,
		RegExp
	}
}
