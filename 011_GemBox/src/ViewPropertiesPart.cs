/*
 * Writes a presentation's view properties as a package part. The constructor creates the part and
 * keeps the source object. WriteContent then runs a chain of writers that nest their elements
 * inside one root. Each level may carry a SectionList taken from the source. When that list is
 * present, its named values are copied into attributes, and adhh is called with chosen keys at
 * fixed points. The order of these calls sets where those entries fall among the generated child
 * elements. Outline view writing registers one relationship per listed slide before the slide list
 * is written, because each entry needs that relationship id.
 */
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GemBox.Presentation;

internal sealed partial class ViewPropertiesPart : PackageWriterBase {

    /// <summary>
    /// The part is created from the context returned by xyg before the base constructor runs, and
    /// ylx keeps the source for every write method below.
    /// </summary>
    public ViewPropertiesPart(ApplicationContext map, GemBox.Presentation.ViewProperties source) : base(map, CreatePart(map.xyg()))
		{
			ylx = source;
		}

		[SpecialName]
		public override object ViewProperties()
		{
			return ylx;
		}

	static PackagePart CreatePart(dje_zHESZ2GE9DM547Q4VTZZSZ_ejd map)
	{
		return map.caez().axct(ContentTypes.abaj.uwm(),ContentTypes.abaj.uwg(),true,true,false);
	}
protected override void WriteContent(ContentWriter writer)
		{
			WriteViewProperties(writer);
		}

	/// <summary>
		/// Writes the given View Properties into the specified
		/// <see cref="ContentWriter"/> writer. Called from
		/// <see cref="WriteContent(ContentWriter)" />.
		/// </summary>
		private void WriteViewProperties(ContentWriter writer)
		{
			// Registers a relationship of the abaj type to this part (mab) on the object reached
			// through ajpg().qlk(), before any XML is written.
			ajpg().qlk().arzc().amje(ContentTypes.abaj.uwe(), mab());
			// The as-cast gives null when bwqt returns something other than a SectionList, and
			// every optional step below checks for that null.
			var notScope = this.ylx.bwqt() as SectionList;
			using (writer.thj(ContentTypes.abaa.uwk(), StringTable.aowo(1961579008), StringTable.aowo(1961629009))) {
				writer.thq(StringTable.aowo(1961753078), StringTable.aowo(1961870936));
				writer.thq(StringTable.aowo(1961743832), StringTable.aowo(1961629142));
				writer.thq(StringTable.aowo(1961743688), StringTable.aowo(1961629009));
				if(notScope != null){
				// Each attribute value is whatever the list's indexer returns for the same key the
				// attribute is named with.
				writer.thm<string>(StringTable.aowo(1961579337), notScope[StringTable.aowo(1961579337)]);
				writer.thm<string>(StringTable.aowo(1961579352), notScope[StringTable.aowo(1961579352)]);
					}
			if(notScope != null) {
				adhh(writer, notScope, StringTable.aowo(1961579253));
			}
				// The slide, outline and notes views are written in this order, and the list's
				// entries for other keys are placed between them.
				WriteSlideViewProperties(writer, ylx.SlideViewProperties, StringTable.aowo(1961579325));
				WriteOutlineViewProperties(writer, ylx.bwqs());
			if(notScope != null) {
				adhh(writer, notScope, StringTable.aowo(1961579231));
				adhh(writer, notScope, StringTable.aowo(1961579208));
			}
				WriteSlideViewProperties(writer, ylx.NotesViewProperties, StringTable.aowo(1961579311));
			if(notScope != null) {
				adhh(writer, notScope, StringTable.aowo(1961579283));
				adhh(writer, notScope, StringTable.aowo(1961412087));
			}
			}
		}

	void WriteSlideViewProperties(ContentWriter writer, CommonSlideViewProperties viewProps, string tagName)
		{
			// Each slide-like view reads its own list from buby, independent of the root's list.
			var notScope = viewProps.buby() as SectionList;

			using (writer.thj(tagName, StringTable.aowo(1961629009)))
			{
				WriteCommonViewProperties(writer, viewProps, notScope);
			if(notScope != null) {
				adhh(writer, notScope, StringTable.aowo(1961412087));
			}
			}
		}
	void WriteCommonViewProperties(ContentWriter writer, CommonSlideViewProperties viewProps, SectionList notScope)
		{
			using (writer.thj(StringTable.aowo(1961579185), StringTable.aowo(1961629009)))
			{
			if(notScope != null) {
				writer.thm<string>(StringTable.aowo(1961579159), notScope[StringTable.aowo(1961579159)]);
				writer.thm<string>(StringTable.aowo(1961579108), notScope[StringTable.aowo(1961579108)]);
				writer.thm<string>(StringTable.aowo(1961579142), notScope[StringTable.aowo(1961579142)]);
			}

				WriteViewSettings(writer, viewProps, notScope);
			if(notScope != null) {
				adhh(writer, notScope, StringTable.aowo(1961579082));
			}
			}
		}
	void WriteViewSettings(ContentWriter writer, CommonSlideViewProperties viewProps, SectionList notScope)
		{
			using (writer.thj(StringTable.aowo(1961579128), StringTable.aowo(1961629009)))
			{
				writer.thm<bool>(StringTable.aowo(1961579093), viewProps.VariableScale);
				WriteScale(writer, viewProps);
			// The null-conditional makes a missing list behave like a missing entry: in both cases
			// a grid spacing element with 0 and 0 is written instead of the stored one.
			if(notScope?[StringTable.aowo(1961579044)] != null) {
				adhh(writer, notScope, StringTable.aowo(1961579044));
			}
			else {
				WriteGridSpacing(writer, 0, 0);
			}
			}
		}
	private static void WriteScale(ContentWriter writer, CommonSlideViewProperties viewProps)
		{
			using (writer.thj(StringTable.aowo(1961850823), StringTable.aowo(1961629009)))
			{
				WriteScaleRatio(writer, viewProps, StringTable.aowo(1961871375));
				WriteScaleRatio(writer, viewProps, StringTable.aowo(1961871380));
			}
		}
	private static void WriteGridSpacing(ContentWriter writer, int horizontal, int vertical)
		{
			using (writer.thj(StringTable.aowo(1961579044), StringTable.aowo(1961629009)))
			{
				writer.thm(StringTable.aowo(1961753742), horizontal);
				writer.thm(StringTable.aowo(1961743672), vertical);
			}
		}
	/// <summary>
	/// WriteScale calls this for two tag names, so both get the same pair. For example, Scale 66
	/// writes 66 and 100 under each tag.
	/// </summary>
	private static void WriteScaleRatio(ContentWriter writer, CommonSlideViewProperties viewProps, string tagName)
		{
			using (writer.thj(tagName, StringTable.aowo(1961629142)))
			{
				writer.thm(StringTable.aowo(1961743736), viewProps.Scale);
				writer.thm(StringTable.aowo(1961743792), 100);
			}
		}
	void WriteOutlineViewProperties(ContentWriter writer, SlideListInfo value)
		{
			var notScope = value.anxd() as SectionList;
			using (writer.thj(StringTable.aowo(1961579233), StringTable.aowo(1961629009)))
			{
				WriteViewSettings(writer, value.anxa(), notScope);

				// When no slides are listed, the slide list element is left out and no
				// relationships are added.
				if(value.anxb().Count > 0){
					var notesAndSendings = new Dictionary<Slide, string>();
					foreach (Slide slide in value.anxb().Keys) {
						// Each slide's part is looked up through ajpg().qlo(), and the id that
						// aegi returns for the new relationship is kept for that slide's entry.
						var slidePart = this.ajpg().qlo()[slide];
						var relId = mab().arzc().amje(ContentTypes.abae.uwe(), slidePart).aegi();
						notesAndSendings[slide] = relId;
					}
					WriteSlideList(writer, value.anxb(), notesAndSendings);
				}
			if(notScope != null) {
				adhh(writer, notScope, StringTable.aowo(1961412087));
			}
			}
		}
	private static void WriteSlideList(ContentWriter writer, IDictionary<Slide, bool> value, Dictionary<Slide, string> relationshipIds)
		{
			using (writer.thj(StringTable.aowo(1961584794), StringTable.aowo(1961629009)))
			{
				foreach (var item in value) {
					WriteSlideEntry(writer, item.Key, item.Value, relationshipIds);
				}
			}
		}
	private static void WriteSlideEntry(ContentWriter writer, Slide slide, bool value, Dictionary<Slide, string> relationshipIds)
		{
			string slideId;
			// A slide with no id in the map is skipped silently rather than written without one.
			if(relationshipIds.TryGetValue(slide, out slideId)){
				using (writer.thj(StringTable.aowo(1961834774), StringTable.aowo(1961629009)))
				{
					writer.thm<string>(StringTable.aowo(1961876808), StringTable.aowo(1961870936), slideId);
					// The flag adds its attribute only when true. When it is false, the attribute
					// is left out.
					if(value){
						writer.thm<string>(StringTable.aowo(1961579057), StringTable.aowo(1961876724));
					}
				}
			}
		}
}
