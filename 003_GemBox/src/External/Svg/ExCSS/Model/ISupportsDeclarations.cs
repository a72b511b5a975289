/*
 * Lets an implementing type expose its StyleDeclaration through a getter-only Declarations
 * property.
 */
namespace External.Svg.ExCSS.Model
{
	internal interface ISupportsDeclarations
	{
		StyleDeclaration Declarations { get; }
	}
}
