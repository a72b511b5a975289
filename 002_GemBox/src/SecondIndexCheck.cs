/// <summary>
/// Validation rule that sets resourceId from the field data's second index.
/// </summary>
internal sealed class SecondIndexCheck : ValidationRule
{
	public SecondIndexCheck()
	{
	}

	protected override string ValidateValue(
		bool requiresAppearanceComputation,
		FieldData resources,
		FieldContext field,
		ref PdfValue font,
		ref string text,
		ref string quadding,
		ref int resourceId)
	{
		resourceId = resources.SecondIndex;

		// Only a positive index passes and returns null; resourceId is set even when the check
		// fails.
		if (resourceId > 0)
			return null;

		return ErrorMessages.GetString(-1391429358);
	}
}
