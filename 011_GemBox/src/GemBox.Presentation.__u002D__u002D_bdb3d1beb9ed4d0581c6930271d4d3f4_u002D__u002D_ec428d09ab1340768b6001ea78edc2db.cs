/*
 * IPropertyStore keyed by Annotation2.baex that reads and writes values through each property's
 * SixthPart(). ApplyRule sets undercolor removal from the appearance dictionary only when no
 * normal appearance exists, and it ignores SchemaLink failures.
 */
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

internal sealed class KeyAccessor : IPropertyStore
{
	public VersionedName GetColorTable() => Annotation2.baex;

	public void ApplyRule(ColorRange range, Annotation2 annotation)
	{
		if (annotation.GetNormalAppearance() == null)
		{
			try
			{
				GraphicsStateExtensions.SetUndercolorRemoval(range, annotation.GetAppearanceDict(), true);
			}
			catch (SchemaLink)
			{
			}
		}
	}

	public PdfValue GetProperty(PropertySet property) => property.SixthPart().apgk();

	public void SetProperty(PropertySet property, PdfValue value) => property.SixthPart().apgl(value);
	/// <summary>
	/// Casting to object forces a reference comparison even if PdfValue overloads ==.
	/// </summary>
	public bool IsSameValue(PdfValue first, PdfValue second) => (object)first == (object)second;
	public int ComputeHash(PdfValue value) => value.GetHashCode();
}
