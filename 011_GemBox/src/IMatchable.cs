/*
 * Extends foh<IMatchable> with a ValueKind, a bool, an enk, an object, and a bool test that takes
 * an object.
 */
#nullable disable


interface IMatchable : foh<IMatchable>
{
	ValueKind __n5d064557bafb35fefe192da1();

	bool __n705b3ba098bf06c5bd5d6377();

	enk __n82d66e2d99c8fbe38da99f8c();

	object __n09755f5df545e4cfebb031a2();

	bool __n1973ebeff95db3c30b509b3e(object p0);
}
