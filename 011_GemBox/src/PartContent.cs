/*
 * Wraps a custom XML part as content owned by a presentation exporter, writing the part's raw
 * bytes out whole when the part is saved.
 */
#pragma warning disable
using System.IO;
using System.Runtime.CompilerServices;

internal sealed partial class PartContent : CustomXmlPartBase
{
  public PartContent(PresentationExporter document, GemBox.Presentation.CustomXmlPart customXmlPart)
	: base(CreateNodeItem(document.awkt()))
  {
	Owner2 = document;
	Part = customXmlPart;
  }

  [SpecialName]
  protected override PartWriter Owner() => Owner2;

  private static NodeItem CreateNodeItem(SourceNode packageAdapter) => packageAdapter.GetChildren().anfb(
	ImageRelationshipTypes.zkd.blpc(),
	ImageRelationshipTypes.zkd.blow(),
	true,
	true,
	false);

  /// <summary>
  /// The entire Part.Data array is written to targetStream from offset 0, with no transformation.
  /// </summary>
  protected override void __n4566adbcecd4dc6d93a4fb75(Stream targetStream) => targetStream.Write(Part.Data, 0, Part.Data.Length);

  [SpecialName]
  public override object Content() => Part;
}
