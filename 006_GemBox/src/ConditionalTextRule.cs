internal sealed partial class ConditionalTextRule : FieldResult
{
	internal ConditionalTextRule(int level, bool enabled)
	{
		bhua = level;
		bhub = enabled;
	}

	public int GetLevel()
	{
		return bhua;
	}

	public bool IsEnabled()
	{
		return bhub;
	}

	/// <summary>
	/// Always reports the stored level through the ref parameter, and leaves text and format
	/// untouched; returns an empty string when enabled and null otherwise.
	/// </summary>
	protected override string ResolveFieldResult(bool isUpdate, ExtentHolder extent, PageLayout layout, ref RenderSettings settings, ref string text, ref string format, ref int level)
	{
		level = GetLevel();
		if (IsEnabled())
		{
			return string.Empty;
		}
		return null;
	}
}
