/// <summary>
/// Validation rule that takes resourceId from the field data's first index.
/// </summary>
internal sealed class FirstIndexCheck : ValidationRule
{
	public FirstIndexCheck()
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
		resourceId = resources.FirstIndex;

		// A zero or negative index fails; returning null means the value passed.
		if (resourceId > 0)
			return null;

		return ErrorMessages.GetString(-1391429358);
	}
}
