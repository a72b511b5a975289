/*
 * Writes a content element: a lone empty section is rendered from context.cyvf, otherwise sections
 * go out in order, continuous ones after the first passed to bfdk with a running counter.
 */
using GemBox.Document;

internal static partial class DocumentWriter5 {
    private static void WriteBodyContent(MarkupWriter writer, ExportContext context) {
		writer.afyb(ResourceStrings.GetString(-1864974886)).afyc(ResourceStrings.GetString(-1864975264), ResourceStrings.GetString(-1865187463));
		if (context.bqet().Sections.Count == 1 && context.bqet().Sections[0].Blocks.Count == 0) {
			BlockRenderer.bwjm(writer, context, context.cyvf);
		} else {
			int num = 0;
			for (int i = 0; i < context.bqet().Sections.Count; i++) {
				var section = context.bqet().Sections[i];
				if (i != 0 && section.PageSetup.SectionStart == SectionStart.Continuous) {
					bfdk(writer, context, section, num++);
				} else {
					if (i != 0) {
						// Each non-continuous section after the first is preceded by afye output.
						writer.afye(ResourceStrings.GetString(-1864975836));
					}
					if (section.Blocks.Count == 0) {
						// Empty sections render from the bqfa entry at the same index.
						BlockRenderer.bwjm(writer, context, context.bqfa()[i]);
					} else {
						BlockRenderer.bwjq(writer, context, section.Blocks);
					}
				}
			}
		}
		writer.afxz();
	}
}
