/// <summary>
/// Represents an error or valid result of computation.
/// </summary>
/// <typeparam name="T0">The type of the computed data.</typeparam>
internal readonly struct Result<T0>
{
    /// <summary>
    /// The computed data state.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bxx state;

    /// <summary>
    /// The error that occurred during computation.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Exception error;

    /// <summary>
    /// The computed data.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 value;

    /// <summary>
    /// Initializes a new instance of the <see cref="Result{T0}"/>.
    /// </summary>
    /// <param name="state">The computed data state.</param>
    public Result(bxx state)
    {
        // This constructor leaves both the error and the value empty, so callers must check the
        // state before reading either.
        this.state = state;
        this.error = null;
        this.value = default(T0);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Result{T0}"/>.
    /// </summary>
    /// <param name="error">The computation exception.</param>
    public Result(System.Exception error)
    {
        // An exception always yields the Error state with a default value.
        this.state = bxx.Error;
        this.error = error;
        this.value = default(T0);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Result{T0}"/>.
    /// </summary>
    /// <param name="value">The computed data.</param>
    public Result(T0 value)
    {
        // A value always yields the Success state, even when the value is null.
        this.state = bxx.Success;
        this.error = null;
        this.value = value;
    }

    /// <summary>
    /// Gets the computed state.
    /// </summary>
    /// <returns>The computed state.</returns>
    public bxx GetStatus()
    {
        return this.state;
    }

    /// <summary>
    /// Gets the computation error.
    /// </summary>
    /// <returns>The computation error.</returns>
    public System.Exception GetError()
    {
        return this.error;
    }

    /// <summary>
    /// Gets the computed data.
    /// </summary>
    /// <returns>The computed data.</returns>
    public T0 GetValue()
    {
        return this.value;
    }
}
