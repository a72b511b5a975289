/// <summary>
/// Writes the custom XML properties part for one custom XML part. Its content item is created under
/// the exporter's source node while the base is being constructed. WriteContent emits a root
/// element carrying the part's item ID, with one nested element per schema reference.
/// </summary>
internal sealed class CustomXmlContentWriter : GeometryContext
{
	private readonly PresentationExporter exporter;
	private readonly CustomXmlPart part;

	public CustomXmlContentWriter(PresentationExporter exporter, CustomXmlPart part)
		: base(CreatePropertiesItem(exporter.GetSourceNode()))
	{
		this.exporter = exporter;
		this.part = part;
	}

	protected override PartWriter GetSource()
		=> exporter;

	/// <summary>
	/// Runs inside the base-constructor call, before either field is assigned, so it may use only
	/// its argument.
	/// </summary>
	private static NodeItem CreatePropertiesItem(SourceNode source)
		=> source.GetChildren().AddItem(
			ImageRelationshipTypes.CustomXmlProperties.GetName(),
			ImageRelationshipTypes.CustomXmlProperties.GetContentType(),
			true, true, false);

	public override object GetValue()
		=> part;

	protected override void WriteContent(XmlWriter2 writer)
	{
		using (writer.WriteElement(ImageRelationshipTypes.CustomXmlProperties.GetRootElement(), StringTable.GetString(-1061145091), StringTable.GetString(-1060960166)))
		{
			writer.WriteAttribute<string>(StringTable.GetString(-1061145298), StringTable.GetString(-1060960166), part.GetItemId());

			using (writer.WriteElement(StringTable.GetString(-1061145309), StringTable.GetString(-1060960166)))
			{
				// An empty schema list still writes the container element, which is then left with
				// no children.
				foreach (string schema in part.GetSchemaReferences())
				{
					using (writer.WriteElement(StringTable.GetString(-1061145332), StringTable.GetString(-1060960166)))
					{
						writer.WriteAttribute<string>(StringTable.GetString(-1060858317), StringTable.GetString(-1060960166), schema);
					}
				}
			}
		}
	}
}
