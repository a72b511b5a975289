/*
 * Defines a web-link action and a grayscale filter factory. The static constructor builds the
 * field definition held in yuh and registers a factory that creates OpenWebLinkAction from a
 * context. Create then sets the mode through Initialize. SetUrl encodes a URL and stores it under
 * yuh. GrayscaleFilterFactory builds a filter for the grayscale color type from the source's info.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using GemBox.Presentation;

internal sealed partial class OpenWebLinkAction : ActionBase {

	static OpenWebLinkAction() {
		yuh = new FieldDefinition(StringTable.aowo(1961802803), LengthLimit.String, 432, PdfVersion.PDF_1_0, Requirement.Required, null);
		Registry.ahnl(TypeFactory.bmxe((System.Func<ActionContext,OpenWebLinkAction>)((ActionContext context) => new OpenWebLinkAction(context))));
	}

	OpenWebLinkAction(ActionContext context) : base(context) {
	}

	internal static OpenWebLinkAction Create()
	{
		OpenWebLinkAction action = new OpenWebLinkAction(ActionBase.sva());
		action.Initialize();
		return action;
	}

	internal override void Initialize()
	{
		svb(OpenMode.OpenWebLink);
	}

	[SpecialName]
	public override OpenMode __n5d5b640d7e7c98f52dcde925()
	{
		return OpenMode.OpenWebLink;
	}

	public void SetUrl(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			throw new ArgumentException(StringTable.aowo(1961401174));
		}
		ero encoding;
		// Any character above 127 selects the aldv encoding, while all-ASCII text such as plain
		// Latin letters selects aldt.
		if (!Enumerable.All(url,(char b) => b <= 127))
		{
			encoding = (ero)diu.aldv();
		}
		else
		{
			encoding = (ero)diu.aldt();
		}
		PropertyStore.akws(yuh, cn.khu(url, encoding, apu.Literal));
	}
}

internal sealed class GrayscaleFilterFactory<TPixel> : FilterFactoryBase<TPixel> where TPixel : unmanaged, IConstraint<TPixel> {
    public GrayscaleFilterFactory(FilterContext context) : base(context)
		{
		}
	protected override dje_zPA2SKFTYJR8B5G9WN8FTFLQHKEU68WXXTSGDUNSLU9YD2SVFMNV97V2W6FGQ_ejd CreateFilter(buo source, cwl settings)
	{
		var colorType = bjl.Grayscale;
		var sourceInfo = source.abjp();
		return dje_zPA2SKFTYJR8B5G9WN8FTFLQHKEU68WXXTSGDUNSLU9YD2SVFMNV97V2W6FGQ_ejd.cbkw(colorType, sourceInfo);
	}
}
