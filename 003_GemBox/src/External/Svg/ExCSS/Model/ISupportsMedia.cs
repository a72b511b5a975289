/*
 * Lets an implementing type expose its MediaTypeList through a getter-only Media property.
 */
namespace External.Svg.ExCSS.Model
{
	internal interface ISupportsMedia
	{
		MediaTypeList Media { get; }
	}
}
