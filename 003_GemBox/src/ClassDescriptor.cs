/// <summary>
/// Value descriptor whose alternate requirement defaults to its main requirement when none is
/// passed.
/// </summary>
internal sealed class ClassDescriptor : ValueDescriptor2
{
	public ClassDescriptor(ObjectType type, int id, PdfRequirement requirement = PdfRequirement.Required, PdfRequirement? alternateRequirement = null)
		: base(type, requirement, alternateRequirement ?? requirement, id)
	{
	}
}
