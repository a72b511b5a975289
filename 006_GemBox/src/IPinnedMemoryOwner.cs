/*
 * Extends IMemoryOwner over struct elements with a raw void pointer and an element length, so
 * using it requires unsafe code.
 */
using System.Buffers;

internal unsafe interface IPinnedMemoryOwner<T> : IMemoryOwner<T>
	where T : struct
{
	void* GetPointer();

	int GetLength();
}
