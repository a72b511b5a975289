/// <summary>
/// Line decoration styles: single, double, wavy and wavy double, numbered 0 to 3.
/// </summary>
internal enum DecorationKind : int {
	Single = 0,
	Double = 1,
	Wavy = 2,
	WavyDouble = 3,
}
