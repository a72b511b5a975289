/*
 * Equatable drawn item with start and end points, a dash pattern, a fill style, and visibility and
 * lock state.
 */
using System;

internal interface IItem : IEquatable<IItem>
{
	DocumentObject GetStartPoint();

	FontKey2 GetDashPattern();

	DocumentObject GetEndPoint();

	LocalizedNamedItem GetFillStyle();

	void SetFillStyle(LocalizedNamedItem value);

	bool IsVisible();

	void SetVisible(bool value);

	bool IsLocked();
}
