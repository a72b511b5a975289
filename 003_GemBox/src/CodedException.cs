/// <summary>
/// Exception that carries an ErrorValue code, which callers read back through Error(). The three
/// static factories build it with the fixed codes umv, umw and umy.
/// </summary>
[System.Serializable]
internal sealed class CodedException : System.Exception
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ErrorValue error;

	public CodedException(ErrorValue error)
	{
		this.error = error;
	}

	public static CodedException CreateDefault()
	{
		return new CodedException(ErrorValue.umv);
	}

	public static CodedException CreateAlternate()
	{
		return new CodedException(ErrorValue.umw);
	}

	public static CodedException CreateLast()
	{
		return new CodedException(ErrorValue.umy);
	}

	public ErrorValue Error()
	{
		return error;
	}
}
