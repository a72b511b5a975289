#pragma warning disable
/// <summary>
/// Keeps the smallest FloatValue offered through TrySetValue, ignores other expressions and always
/// returns true. GetValue yields the kept value, or NumberValue.bkug when none was seen, and Reset
/// clears it between uses.
/// </summary>
internal sealed class ClosestFinder : IFormulaSink
{
	private Expression minimum;

	public ClosestFinder()
	{
	}

	public void Reset()
	{
		this.minimum = null;
	}

	public bool TrySetValue(Expression subdocument)
	{
		if (subdocument is FloatValue)
		{
			if (this.minimum == null)
			{
				this.minimum = subdocument;
			}
			else
			{
				double candidate = ((FloatValue)subdocument).__nc44a2bf926abe932e012c31d();
				if (candidate < ((FloatValue)this.minimum).__nc44a2bf926abe932e012c31d())
				{
					this.minimum = subdocument;
				}
			}
		}
		return true;
	}

	public Expression GetValue()
	{
		if (this.minimum != null)
		{
			return this.minimum;
		}
		return NumberValue.bkug;
	}
}
