/*
 * Equatable style record; GetRecord returns its ResourceKey by reference, so callers can change it
 * in place.
 */
using System;

namespace GemBox.Presentation;

interface IStyleRecord : IEquatable<IStyleRecord>
{
	ref ResourceKey GetRecord();

	FontDescriptor GetFormatKey();

	void SetFormatKey(FontDescriptor key);

	bool IsEnabled();

	void SetEnabled(bool enabled);

	bool IsInherited();
}
