/*
 * Lists the selector operation kinds: plain data, attribute parts, classes, pseudo-classes and
 * pseudo-elements.
 */
namespace External.Svg.ExCSS
{
	internal enum SelectorOperation
	{
		Data,
		Attribute,
		AttributeOperator,
		AttributeValue,
		AttributeEnd,
		Class,
		PseudoClass,
		PseudoClassFunction,
		PseudoClassFunctionEnd,
		PseudoElement
	}
}
