/*
 * Extends bjg and ewo with int getters, an int-taking member, a single-byte getter, and a
 * byte-array member taking two ints.
 */
#nullable disable


interface IStreamBuffer : bjg, ewo
{
	int __n78d9528ee25260d54f56774a();

	void __na85e184bafc9af006610e75f();

	int __nd452ccc22e6ac42565890b18();

	void __n75a75c0260109185cdad16b0(int p0);

	byte __ncd4ec04e124385e419a61cbd();

	void __n4e35780b9e11df1fb930640b(byte[] p0, int p1, int p2);
}
