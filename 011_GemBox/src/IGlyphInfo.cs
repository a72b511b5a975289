/*
 * Read-only glyph facts: two bools, two strings, two ints and two doubles, all from parameterless
 * members.
 */
#nullable disable

interface IGlyphInfo
{
	bool __n0e05f31ef3ab5f58f3f43bd7();

	string __n68202e34362ad9037e5b2b82();

	string __n4d30660cede5e8a4c7420d94();

	int __n0f59d7f3d360c5651a362f6b();

	int __nbebd41fdc8ec2a1523efedca();

	bool __nb1d08e79978e546fcd1eafd0();

	double __n85e3fe8e25e3e21b80d5f357();

	double __n3d025f3ac92d4d44117fb783();
}
