/*
 * A fixed-length integer array whose length is set once by the constructor; it can be zeroed,
 * copied into or cloned.
 */
using System;

internal sealed class IntBuffer {

	private int count;

	private int[] values;

	public IntBuffer(int capacity) {
		count = capacity;
		values = new int[capacity];
	}

	public void Reset() {
		for (int index = 0; index < count; index++) {
			values[index] = 0;
		}

		return;
	}

	public void SetShifted(int index, int value, int offset) {
		values[index] = (value << value) + offset;
		return;
	}

	public int Get(int index) {
		return values[index];
	}

	public void Set(int index, int value) {
		values[index] = value;
		return;
	}

	public int GetSize() {
		return count;
	}

	public void CopyFrom(IntBuffer other) {
		IntBuffer source = other;
		// Copies this buffer's length, so other must hold at least that many values or Array.Copy
		// throws.
		Array.Copy(source.values, 0, values, 0, count);
		return;
	}

	public IntBuffer Clone() {
		IntBuffer copy = new IntBuffer(count);
		Array.Copy(values, 0, copy.values, 0, count);
		return copy;
	}
}
