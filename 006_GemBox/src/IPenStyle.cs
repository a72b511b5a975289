/*
 * Applies its style to a pen and reports the line width and color.
 */
using System.Runtime.CompilerServices;

internal interface IPenStyle
{
	void ApplyPen(GemBox.Document.Drawing.Pen pen);

	double GetWidth();

	GemBox.Document.Color GetColor();
}
