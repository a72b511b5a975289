/*
 * Static constructor that fills nineteen style descriptor fields of the static table, one
 * assignment each, through StyleDescriptorFactory.Create. Each call passes seven string-table
 * keys, null or empty values, and a StyleDescriptorKind. The first call to Create triggers
 * StyleDescriptorFactory's own static constructor, so that factory's five descriptors are built
 * before any field here is assigned. The runtime runs this constructor once, before the table's
 * first static member is used. Heading4Style, DocumentTitleStyle and SubtitleStyle use Full;
 * Heading1, 2, 3 and 5 use Basic; every other entry uses None.
 */
#define CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;

internal static partial class StyleDescriptorTable
{
	#region Static Methods

	[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Static constructor is not used to initialize static fields, but to verify that their names are equal to their values names.")]
	static StyleDescriptorTable()
	{
		// DefaultStyle fills the first, third and sixth positions and leaves the rest null.
		DefaultStyle = StyleDescriptorFactory.Create(StringTable.Get(-122081240), null, StringTable.Get(-122099088), null, null, StringTable.Get(-122099192), null, StyleDescriptorKind.None);
		Heading1Style = StyleDescriptorFactory.Create(StringTable.Get(-122081278), StringTable.Get(-122081266), StringTable.Get(-122081098), StringTable.Get(-122081035), StringTable.Get(-122080987), StringTable.Get(-122081004), StringTable.Get(-122080996), StyleDescriptorKind.Basic);
		// Heading2Style and Heading3Style pass the same keys in the third, sixth and seventh
		// positions, so a change to one of those table entries changes both descriptors.
		Heading2Style = StyleDescriptorFactory.Create(StringTable.Get(-122080921), StringTable.Get(-122080938), StringTable.Get(-122080857), StringTable.Get(-122080791), StringTable.Get(-122080751), StringTable.Get(-122099590), StringTable.Get(-122080768), StyleDescriptorKind.Basic);
		Heading3Style = StyleDescriptorFactory.Create(StringTable.Get(-122080661), StringTable.Get(-122080703), StringTable.Get(-122080857), StringTable.Get(-122080619), StringTable.Get(-122080576), StringTable.Get(-122099590), StringTable.Get(-122080768), StyleDescriptorKind.Basic);
		Heading4Style = StyleDescriptorFactory.Create(StringTable.Get(-122080461), StringTable.Get(-122109040), StringTable.Get(-122148591), StringTable.Get(-122108946), StringTable.Get(-122108898), StringTable.Get(-122158099), StringTable.Get(-122080449), StyleDescriptorKind.Full);
		Heading5Style = StyleDescriptorFactory.Create(StringTable.Get(-122080506), StringTable.Get(-122106097), StringTable.Get(-122087081), StringTable.Get(-122108363), StringTable.Get(-122106095), StringTable.Get(-122087057), StringTable.Get(-122080391), StyleDescriptorKind.Basic);
		Heading6Style = StyleDescriptorFactory.Create(StringTable.Get(-122080439), null, StringTable.Get(-122087005), null, null, StringTable.Get(-122086981), null, StyleDescriptorKind.None);
		// From Heading7Style through ListNumberTwoStyle, every entry passes the same key in the
		// fourth position and null in the third, fifth and sixth; only Heading7Style also passes
		// null in the second.
		Heading7Style = StyleDescriptorFactory.Create(StringTable.Get(-122080322), null, null, StringTable.Get(-122106295), null, null, StringTable.Get(-122080342), StyleDescriptorKind.None);
		Heading8Style = StyleDescriptorFactory.Create(StringTable.Get(-122080370), StringTable.Get(-122106252), null, StringTable.Get(-122106295), null, null, StringTable.Get(-122080257), StyleDescriptorKind.None);
		Heading9Style = StyleDescriptorFactory.Create(StringTable.Get(-122080313), StringTable.Get(-122106363), null, StringTable.Get(-122106295), null, null, StringTable.Get(-122080201), StyleDescriptorKind.None);
		CaptionStyle = StyleDescriptorFactory.Create(StringTable.Get(-122080225), StringTable.Get(-122106336), null, StringTable.Get(-122106295), null, null, StringTable.Get(-122080244), StyleDescriptorKind.None);
		ListBulletStyle = StyleDescriptorFactory.Create(StringTable.Get(-122080172), StringTable.Get(-122106268), null, StringTable.Get(-122106295), null, null, StringTable.Get(-122080188), StyleDescriptorKind.None);
		ListNumberStyle = StyleDescriptorFactory.Create(StringTable.Get(-122080084), StringTable.Get(-122106281), null, StringTable.Get(-122106295), null, null, StringTable.Get(-122080099), StyleDescriptorKind.None);
		ListContinueStyle = StyleDescriptorFactory.Create(StringTable.Get(-122080027), StringTable.Get(-122106418), null, StringTable.Get(-122106295), null, null, StringTable.Get(-122080046), StyleDescriptorKind.None);
		ListBulletTwoStyle = StyleDescriptorFactory.Create(StringTable.Get(-122079942), StringTable.Get(-122106402), null, StringTable.Get(-122106295), null, null, StringTable.Get(-122079957), StyleDescriptorKind.None);
		ListNumberTwoStyle = StyleDescriptorFactory.Create(StringTable.Get(-122079885), StringTable.Get(-122106352), null, StringTable.Get(-122106295), null, null, StringTable.Get(-122079901), StyleDescriptorKind.None);
		// DocumentTitleStyle and SubtitleStyle share the fifth key and both pass string.Empty in
		// the sixth position.
		DocumentTitleStyle = StyleDescriptorFactory.Create(StringTable.Get(-122079925), StringTable.Get(-122079836), StringTable.Get(-122079762), StringTable.Get(-122079716), StringTable.Get(-122095833), string.Empty, StringTable.Get(-122079560), StyleDescriptorKind.Full);
		SubtitleStyle = StyleDescriptorFactory.Create(StringTable.Get(-122079595), StringTable.Get(-122106901), StringTable.Get(-122079504), StringTable.Get(-122106857), StringTable.Get(-122095833), string.Empty, StringTable.Get(-122079456), StyleDescriptorKind.Full);
		// EmphasisStyle fills only the first and fourth positions.
		EmphasisStyle = StyleDescriptorFactory.Create(StringTable.Get(-122079464), null, null, StringTable.Get(-122079480), null, null, null, StyleDescriptorKind.None);
	}

	#endregion
}
