/*
 * Reads a custom XML part: the whole stream becomes the part's data, then each relationship of
 * yao() whose type matches a fixed name is loaded with XmlPartLoader and attached through budz.
 * Only when no such relationship exists is a part name built by a regex replacement on a string
 * from yao() and loaded if present. The result is added to CustomXmlParts and mapped from yao().
 */
using System.IO;
using System.Text.RegularExpressions;
using GemBox.Presentation;

internal sealed class CustomXmlPartReader : PartContentReader
{
	private readonly PresentationPackage presentation;
	private CustomXmlPart customXmlPart;

	public CustomXmlPartReader(PresentationPackage presentation, PackagePart part) : base(part)
	{
		this.presentation = presentation;
	}

	protected override afv Package
	{
		get { return presentation; }
	}

	public override object Part
	{
		get { return customXmlPart; }
	}

	protected override void ReadStream(Stream stream)
	{
		customXmlPart = new CustomXmlPart();
		customXmlPart.Data = crv.ahhz(stream).ToArray();

		bool propertiesFound = false;
		foreach (PartRelationship relationship in yao().arzc())
		{
			if (relationship.aegk() == PackageNames.kwg.uwe())
			{
				var loader = new XmlPartLoader(presentation, relationship.aegr());
				loader.yap();
				customXmlPart.budz((XmlPartData)loader.Output);
				propertiesFound = true;
			}
		}

		if (!propertiesFound)
		{
			string propertiesName = Regex.Replace(yao().__n26111407e218fe04a5564aaf, StringTable.aowo(1961878661), StringTable.aowo(1961879493));
			// A null result from the lookup is checked below, so a missing properties part leaves
			// none attached.
			PackagePart propertiesPart = presentation.qtp().caez()[propertiesName];
			if (propertiesPart != null)
			{
				var loader = new XmlPartLoader(presentation, propertiesPart);
				loader.yap();
				customXmlPart.budz((XmlPartData)loader.Output);
			}
		}

		presentation.xpt().CustomXmlParts.Add(customXmlPart);
		presentation.xpx()[yao()] = customXmlPart;
	}
}
