/*
 * One member returns a bai and another takes one; the others return a string and a bool.
 */
#nullable disable

interface IFormulaNode
{
	bai __nb11176657b4e750dd6592fd0();

	void __n01e85a70fc8e3257652e1b84(bai p0);

	string __n48910b99a3d48e52336df5a0();

	bool __ne3992df3436a41d7af3b5b9a();
}
