/*
 * Bit flags naming areas of change; Device is 48, both device bits, and All is 62, which leaves
 * out the Opacity bit 1.
 */
#nullable disable

using System;

[Flags]
enum ChangeScope : int
{
	None = 0,
	Opacity = (1 << 0),
	Fill = (1 << 1),
	Stroke = (1 << 2),
	Text = (1 << 3),
	DeviceIndependent = (1 << 4),
	DeviceDependent = (1 << 5),
	Device = DeviceIndependent | DeviceDependent,
	All = Fill | Stroke | Text | Device,
}
