/*
 * Three alpha-data kinds; UnspecifiedData is zero and so the default value.
 */
namespace GemBox.Presentation;

enum AlphaMode2
{
	UnspecifiedData,
	AssociatedAlphaData,
	UnassociatedAlphaData,
}
