/*
 * Turns each ItemSource in the context into a render item, then writes them into an expression
 * after an optional leading section and a section sized from the settings. CollectItems must run
 * before WriteContent, which only iterates the stored items list.
 */
using System.Linq;

namespace GemBox.Presentation
{
	internal sealed partial class ContentBuilder : ProcessorBase<BuildContext>
	{
		public ContentBuilder(BuildContext context) : base(context, new DefaultStrategy())
		{
		}

		/// <summary>
		/// Replaces the stored list; context items that are not ItemSource are dropped by OfType.
		/// </summary>
		protected override void CollectItems(SourceFile a, Report b, Layout c, Theme d, bool e)
		{
			ContentBuilder.ItemCapture capture = new ContentBuilder.ItemCapture();
			capture.source = a;
			capture.report = b;
			capture.layout = c;
			capture.theme = d;
			capture.flag = e;
			this.items = (from itemSource in GetContext().GetItems().OfType<ItemSource>()
			select itemSource.CreateRenderItem(capture.source, capture.report, capture.layout, capture.theme, capture.flag)).ToList<RenderItem>();
		}

		protected override void WriteContent(Expression a, SourceFile b, Report c)
		{
			a.BeginWrite();
			Section section = GetSection();
			// The leading section is written only when it is non-empty.
			bool flag = !section.IsEmpty();
			if (flag)
			{
				a.Write(section);
			}
			a.Write(Section.Create(GetSettings().GetWidth(), GetSettings().GetHeight()));
			// Items render in the order CollectItems produced them.
			foreach (RenderItem renderItem in this.items)
			{
				renderItem.Render(a, b, c);
			}
			a.EndWrite();
		}

		private sealed class ItemCapture
		{
			public SourceFile source;

			public Report report;

			public Layout layout;

			public Theme theme;

			public bool flag;

			public ItemCapture()
			{
			}
		}
	}
}
