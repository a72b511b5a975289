/*
 * Represents an action that opens a file; its mode is set to and reported as OpenFile, and its
 * path string is stored under one static key.
 */
using System.Runtime.CompilerServices;

internal sealed class DocumentPathSetting : ActionBase
{
	static DocumentPathSetting()
	{
		PathKey = new FieldDefinition(StringTable.aowo(1961743064), (LengthLimit)80, 430, PdfVersion.PDF_1_0, Requirement.Optional, null);
		// Registers a factory, so the registry can build instances from a context through the
		// private constructor.
		Registry.ahnl(TypeFactory.bmxe<DocumentPathSetting>((ActionContext m) => new DocumentPathSetting(m)));
	}

	private DocumentPathSetting(ActionContext context)
		: base(context)
	{
	}

	internal static DocumentPathSetting Create()
	{
		DocumentPathSetting setting = new DocumentPathSetting(ActionBase.sva());
		// Sets the OpenFile mode before the new setting is returned.
		setting.InitializeDefaults();
		return setting;
	}

	internal override void InitializeDefaults()
	{
		svb(OpenMode.OpenFile);
	}

	[SpecialName]
	public override OpenMode __n5d5b640d7e7c98f52dcde925()
	{
		return OpenMode.OpenFile;
	}

	public string GetPath()
	{
		return StringConverter.ywm(PropertyStore.akwr(PathKey));
	}

	public void SetPath(string FILENAME)
	{
		PropertyStore.akws(PathKey, StringConverter.yvk(FILENAME).__nfd7956eb1d8038a7e0edb3f5().byps(false));
	}
}
