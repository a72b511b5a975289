/*
 * Equatable format state with two style records, a font description, a settable key and enabled
 * flag, and read-only inheritance.
 */
using System;

namespace GemBox.Presentation;

interface IFormatState : IEquatable<IFormatState>
{
	IStyleRecord GetFontStyle();

	FontDescription GetFillMode();

	IStyleRecord GetLineStyle();

	FontBase2 GetFormatKey();

	void SetFormatKey(FontBase2 key);

	bool IsEnabled();

	void SetEnabled(bool enabled);

	bool IsInherited();
}
