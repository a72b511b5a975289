/// <summary>
/// Mutable pair of integer X and Y coordinates with default, value and copy constructors; ToString
/// joins both values with resource-string delimiters.
/// </summary>
sealed class IntPoint {
    public override string ToString() => ResourceStrings.GetString(-1865221118) + X.ToString() + ResourceStrings.GetString(-1865220891) + Y.ToString() + ResourceStrings.GetString(-1865221033);
	public int X;
	public int Y;

    public IntPoint() {
    }

    public IntPoint(int x, int y) {
        X = x;
        Y = y;
    }

	public IntPoint(IntPoint other) {
        X = other.X;
        Y = other.Y;
    }
}
