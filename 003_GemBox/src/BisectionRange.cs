/// <summary>
/// Holds the bounds of an exclusive search interval that starts at -1 and count, so every index
/// from 0 to count-1 lies strictly between them. SetBound narrows one side, and Midpoint proposes
/// the next index to probe.
/// </summary>
internal sealed class BisectionRange {

	int low;
	int high;

	public BisectionRange(int count) {

		this.low = -1;
		this.high = count;
	}


	public int Midpoint() {
		// With low -1 and high 5 the gap is 6, so the method returns 2. Once the gap drops below
		// 2, no index lies strictly between the bounds and -1 is returned.
		int i = this.high - this.low;
		if (i < 2) {
			return -1;
		}

		return this.low + i/2;
	}

	public int GetLow() {

		return this.low;
	}

	public int GetHigh() {

		return this.high;
	}

	public void SetBound(int value, bool upper) {

		if (upper) {
			this.high = value;
		} else {
			this.low = value;
		}
	}
}
