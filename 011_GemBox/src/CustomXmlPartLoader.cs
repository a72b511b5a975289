/*
 * Loads a custom XML part from a package stream: its raw bytes become the new part's data, and a
 * properties part read through ThemeReader supplies its schema. The properties part is first
 * sought among relationships of the CustomXmlProperties kind, and a name-based lookup is tried
 * only when none matched. The result is added to the document's CustomXmlParts and recorded in the
 * part map under its package part.
 */
using GemBox.Presentation;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed class CustomXmlPartLoader : XmlPartLoaderBase
{
	public CustomXmlPartLoader(PartContext context, PartReference reference) : base(reference)
	{
		this.document = context;
	}

	protected override DocumentPart GetDocumentPart()
	{
		return this.document;
	}

	protected override void LoadFromStream(Stream stream)
	{
		this.customXmlPart = new CustomXmlPart();
		// The whole stream is read, and its bytes are stored as an array on the part.
		this.customXmlPart.Data = StreamHelper.ReadAllBytes(stream).ToArray();
		bool flag = false;
		// Every matching relationship is read, so if several match, the schema from the last one
		// remains.
		foreach (RelationshipEntry relationship in this.GetPackagePart().GetRelationships())
		{
			if (relationship.GetRelationshipType() == RelationshipKinds.CustomXmlProperties.GetValue())
			{
				ThemeReader themeReader = new ThemeReader(this.document, relationship.GetTarget());
				themeReader.Read();
				this.customXmlPart.SetSchema((ThemeData)themeReader.GetThemeData());
				flag = true;
			}
		}
		if (!flag)
		{
			// Fallback when no relationship exists: "item" followed by digits is mapped to the matching
			// properties name, so "item3" becomes "itemProps3", and that part is used if the package has it.
			string partName = Regex.Replace(this.GetPackagePart().GetName(), "item([0-9]+)", "itemProps$1");
			PartReference reference = this.document.GetPackage().GetParts()[partName];
			// If no such part exists, the schema stays unset, but the part is still added below
			// with its data.
			if (reference != null)
			{
				ThemeReader themeReader2 = new ThemeReader(this.document, reference);
				themeReader2.Read();
				this.customXmlPart.SetSchema((ThemeData)themeReader2.GetThemeData());
			}
		}
		this.document.GetDocument().CustomXmlParts.Add(this.customXmlPart);
		// Keyed by the package part, so other loaders can find this loaded object from its source
		// part.
		this.document.GetCustomXmlPartMap()[this.GetPackagePart()] = this.customXmlPart;
	}

	public override object GetCustomXmlPart()
	{
		return this.customXmlPart;
	}

	private readonly PartContext document;

	private CustomXmlPart customXmlPart;
}
