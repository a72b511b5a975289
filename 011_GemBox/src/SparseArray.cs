/// <summary>
/// Represents a sparse array of <typeparamref name="T"/> values indexed by code point.
/// </summary>
internal sealed class SparseArray<T> {

	private T[][] __Plane0;
	private T[][][] __Planes;

	public SparseArray() {
	}

	/// <summary>
	/// Two-level lookup of 256-entry pages. Code points below 65536 use plane 0, and higher ones
	/// select one of 16 planes by (c &gt;&gt; 16) − 1. The high byte then picks the page and the
	/// low byte the slot. Example: 0x1F600 gives plane 0, page 0xF6, slot 0x00.
	/// </summary>
	public T this[int c] {
		get {
			T[][] l;
			if (c < 65536) {
				l = this.__Plane0;
			}
			else if (this.__Planes != null) {
				l = this.__Planes[(c >> 16) - 1];
				c = c & 0xffff;
			}
			else {
				// Missing planes, pages or entries read as default(T).
				return default;
			}

			if (l != null) {
				T[] m = l[c >> 8];
				if (m != null) {
					return m[c & 0xff];
				}
			}
			return default;
		}
		set {
			int i;
			T[][] l;
			if (c < 65536) {
				l = this.__Plane0 ?? (this.__Plane0 = new T[256][]);
			}
			else {
				if (this.__Planes == null) {
					// Indexes above 0x10FFFF fall outside these 16 planes and throw.
					this.__Planes = new T[16][][];
				}
				i = (c >> 16) - 1;
				T[][] l2 = this.__Planes[i] ?? (this.__Planes[i] = new T[256][]);
				l = l2;
				c = c & 0xffff;
			}
			i = c >> 8;
			T[] l3 = l[i] ?? (l[i] = new T[256]);
			l3[c & 0xff] = value;
		}
	}

}
