/*
 * Lets an implementing type expose a BaseSelector that callers can both read and replace.
 */
namespace External.Svg.ExCSS.Model
{
	internal interface ISupportsSelector
	{
		BaseSelector Selector { get; set; }
	}
}
