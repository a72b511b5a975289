/*
 * Static constructor that builds five shared style descriptors through Create. Each descriptor
 * takes seven positions, filled with string-table entries, null or empty strings, plus a
 * StyleDescriptorKind. The runtime runs it once, before any static member is first used, so these
 * descriptors exist before Create's first caller gets a result.
 */
#define CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;

internal abstract partial class StyleDescriptorFactory
{
	#region Static Methods

	[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Static constructor is not used to initialize static fields, but to verify that their names are equal to their values names.")]
	static StyleDescriptorFactory()
	{
		// Only NormalStyle and DefaultCharacterStyle pass string.Empty in the sixth position; the
		// others pass a table entry or null there.
		NormalStyle = Create(StringTable.Get(-122145609), null, StringTable.Get(-122145624), null, StringTable.Get(-122145555), string.Empty, StringTable.Get(-122145575), StyleDescriptorKind.Full);
		DefaultCharacterStyle = Create(StringTable.Get(-122145486), StringTable.Get(-122145498), StringTable.Get(-122145433), null, StringTable.Get(-122145486), string.Empty, StringTable.Get(-122145368), StyleDescriptorKind.Basic);
		HeadingOneStyle = Create(StringTable.Get(-122145382), StringTable.Get(-122145291), StringTable.Get(-122145228), StringTable.Get(-122145182), StringTable.Get(-122145122), StringTable.Get(-122145035), StringTable.Get(-122145028), StyleDescriptorKind.Full);
		TitleStyle = Create(StringTable.Get(-122145065), null, null, StringTable.Get(-122145081), null, null, StringTable.Get(-122144899), StyleDescriptorKind.Full);
		NoListStyle = Create(StringTable.Get(-122144937), StringTable.Get(-122144950), null, null, null, null, null, StyleDescriptorKind.None);
	}

	#endregion
}
