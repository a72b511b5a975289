/*
 * Three parameterless members, each returning a csn value.
 */
#nullable disable

interface IColorLookup
{
	csn __nffc5767869dd32b010dec985();

	csn __nd935f936c47e69ad53fbc6e2();

	csn __n1249477f55687e9af12c046a();
}
