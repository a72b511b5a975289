/*
 * Single-method contract for anything that can report a GemBox.Document Color.
 */
using GemBox.Document;

internal interface IColorHolder
{
	Color GetColor();
}
