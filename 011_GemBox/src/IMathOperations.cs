/*
 * Twenty-six int-based operations: twelve parameterless int getters first, then int mappings of
 * one or two ints, two void members, and IntPair-to-IntPair conversions; IntPair is the only type
 * in the contract besides int.
 */
#nullable disable


interface IMathOperations
{
	int __n7d2bcf9c21facea98056ad22();

	int __ndddf3ac3b49704c161be9c8d();

	int __nd2e66a1c8cd568d6715e1a00();

	int __n5918c05bd00890850139e262();

	int __n73da9669d41e4c6c79717be1();

	int __n040b57bb55324e1e5167543d();

	int __n76470803ff5fc15a78771258();

	int __n234d9131921335dc70868bf2();

	int __n592bbfc9fe476ac4265d8691();

	int __n6884ecd4b3df3cae7454e39b();

	int __nfb10f24f8f0aa484089eb0e2();

	int __n9075420b3564fc3c1d09ca37();

	int __n68110f41da2d6d0d1308f7c7(int p0);

	int __nc59f4bbdcdb121861849f2ea(int p0);

	int __n44b3fd5dec8e413c41b512aa(int p0, int p1);

	int __n7ccb6e637c27bebe1ff8b1a7(int p0, int p1);

	int __ncd6863638bdbd7d974a4ae1f(int p0);

	int __nc34e7f2da5ef27c77b3b4004(int p0);

	int __n820cfcda1fb86351a3a40dba(int p0);

	void __n2c5f2993514a57ea4d85cfd1(int p0, int p1);

	void __n690c82dcbb764af8fce119dd();

	IntPair __n3892763c52812b0ec351b868(IntPair p0);

	int __n64bd9e50a95b87eaf0c0b10d(int p0);

	int __ndf795449c1638f575ed8e20d(int p0);

	/// <summary>
	/// Shares its name with the next member; the IntPair parameter, not the return type, is what
	/// lets C# tell the two overloads apart.
	/// </summary>
	IntPair __nf7e70c621d3c6f15671b8638(IntPair p0);

	int __nf7e70c621d3c6f15671b8638();
}
