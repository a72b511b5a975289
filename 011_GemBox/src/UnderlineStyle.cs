/*
 * Four underline styles, Single at 0 as the default through WavyDouble at 3.
 */
#nullable disable

enum UnderlineStyle : int
{
	Single = 0,

	Double = 1,

	Wavy = 2,

	WavyDouble = 3,
}
