/*
 * Three priority levels numbered 0 to 2, with None as the default value.
 */
#nullable disable

enum DeclarationPriority : int
{
	None = 0,
	Important = 1,
	Default = 2,
}
