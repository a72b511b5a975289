/*
 * Flags for simulated bold and italic; BoldItalicSimulation is 3, the OR of both bits.
 */
#nullable disable

using System;

[Flags]
enum FontSimulation : int
{
	None = 0,
	BoldSimulation = 1,
	ItalicSimulation = 2,
	BoldItalicSimulation = 3,
}
