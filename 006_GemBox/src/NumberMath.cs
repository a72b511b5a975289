internal  sealed  class  NumberMath {
 
		public  NumberMath() {
		}

		public  static  int Log2Floor(int value) {
			// Zero and negative values have no logarithm and are rejected before the loop.
			if (value <= 0)
			{
				throw new System.ArgumentException(value.ToString() + ResourceStrings.GetString(-1865211753));
			} int  result;

			int remaining = value;
			result = -1;
			// Counts how many right shifts reach zero, less one. Example: 1 gives 0, 8 gives 3, 9
			// gives 3, so the result is the floor of the base-2 logarithm.
			while (remaining > 0)
			{
				remaining >>= 1;
				result++;
			}
			return result;
		}

		public  static  int LeastCommonMultiple(int first, int second) {
			if (first <= 0 || second <= 0)
			{
				throw new System.ArgumentException(ResourceStrings.GetString(-1865211749));
			} int  larger, smaller;

			if (first > second)
			{
				larger = first;
				smaller = second;
			}
			else
			{
				larger = second;
				smaller = first;
			}
			// Trying multiples of the larger value is enough: by larger * smaller the product is
			// divisible by smaller, so the loop returns by then. Example: 4 and 6 give larger 6,
			// i=1 leaves 6 % 4 = 2, i=2 gives 12 % 4 = 0, result 12. The product can overflow int
			// for large inputs.
			for (int i = 1; i <= smaller; i++)
			{
				if ((larger * i) % smaller == 0)
				{
					return i * larger;
				}
			}

			throw new System.InvalidOperationException(ResourceStrings.GetString(-1865210049) + first.ToString() + ResourceStrings.GetString(-1865160957) + second.ToString());
		}

		public  static  int LeastCommonMultiple(int[] values) {
			// Fewer than two values is an invalid operation rather than an argument error, and a
			// null array throws before this check.
			if (values.Length < 2)
			{
				throw new System.InvalidOperationException(ResourceStrings.GetString(-1865209993));
			} int  result = LeastCommonMultiple(values[values.Length - 1], values[values.Length - 2]);

			for (int i = values.Length - 3; i >= 0; i--)
			{
				if (values[i] <= 0)
				{
					throw new System.ArgumentException(ResourceStrings.GetString(-1865209930));
				}
				result = LeastCommonMultiple(result, values[i]);
			}
			return result;
		}

		public  static  int GreatestCommonDivisor(int first, int second) {
			// Zero is allowed here but rejected by LeastCommonMultiple; only negative values
			// throw.
			if (first < 0 || second < 0)
			{
				throw new System.ArgumentException(ResourceStrings.GetString(-1865209901));
			} int  larger, smaller;

			if (first > second)
			{
				larger = first;
				smaller = second;
			}
			else
			{
				larger = second;
				smaller = first;
			} if (smaller == 0)
			{
				return 0;
			}
			// Euclid's algorithm on the ordered pair. Example: 12 and 18 give 18 % 12 = 6, then 12
			// % 6 = 0, so the result is 6.
			for (int i = smaller; i != 0; )
			{
				int j = larger % i;

				larger = i;
				i = j;
			}
			return larger;
		}

		public  static  int GreatestCommonDivisor(int[] values) {
			if (values.Length < 2)
			{
				throw new System.InvalidOperationException(ResourceStrings.GetString(-1865209993));
			} int  result = GreatestCommonDivisor(values[values.Length - 1], values[values.Length - 2]);

			for (int i = values.Length - 3; i >= 0; i--)
			{
				if (values[i] < 0)
				{
					throw new System.ArgumentException(ResourceStrings.GetString(-1865209930));
				}
				result = GreatestCommonDivisor(result, values[i]);
			}
			return result;
		}
	}
