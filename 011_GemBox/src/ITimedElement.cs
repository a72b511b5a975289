/*
 * Extends IFillProvider with one INodeKey getter and two members that take an INodeKey.
 */
#nullable disable

interface ITimedElement : IFillProvider
{
	INodeKey __n272d329e55101b7e8a28023f();

	void __n1a0eeb4d525476484a9ebc06(INodeKey p0);

	void __n275ae86f2700bfc92f32f8c0(INodeKey p0);
}
