/// <summary>
/// Holds the left, top, right and bottom values.
/// </summary>
internal sealed class Margins : PropertyCollection
{
    /// <summary>
    /// The left value.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int left;

    /// <summary>
    /// The top value.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int top;

    /// <summary>
    /// The right value.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int right;

    /// <summary>
    /// The bottom value.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int bottom;

    /// <summary>
    /// Initializes a new instance of the <see cref="Margins" /> class.
    /// </summary>
    public Margins()
    {
    }

    /// <summary>
    /// Gets the left value.
    /// </summary>
    /// <returns>The left value.</returns>
    public int GetLeft()
    {
        // All four values start at zero until set.
        return left;
    }

    /// <summary>
    /// Initializes the left value.
    /// </summary>
    /// <param name="value">The left value.</param>
    public void SetLeft(int value)
    {
        left = value;
    }

    /// <summary>
    /// Gets the top value.
    /// </summary>
    /// <returns>The top value.</returns>
    public int GetTop()
    {
        return top;
    }

    /// <summary>
    /// Initializes the top value.
    /// </summary>
    /// <param name="value">The top value.</param>
    public void SetTop(int value)
    {
        top = value;
    }

    /// <summary>
    /// Gets the right value.
    /// </summary>
    /// <returns>The right value.</returns>
    public int GetRight()
    {
        return right;
    }

    /// <summary>
    /// Initializes the right value.
    /// </summary>
    /// <param name="value">The right value.</param>
    public void SetRight(int value)
    {
        right = value;
    }

    /// <summary>
    /// Gets the bottom value.
    /// </summary>
    /// <returns>The bottom value.</returns>
    public int GetBottom()
    {
        return bottom;
    }

    /// <summary>
    /// Initializes the bottom value.
    /// </summary>
    /// <param name="value">The bottom value.</param>
    public void SetBottom(int value)
    {
        bottom = value;
    }
}
