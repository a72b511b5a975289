/*
 * Renders a collection as one section. CollectItems builds one renderer per SourceItem through the
 * state's factory, and WriteBody writes those renderers in order after the dividers.
 */
using System.Linq;
internal sealed class CollectionRenderer : RendererBase<RenderHost> {
    public
      CollectionRenderer(RenderHost host) :

      base (host, new RenderOptions()) { }

    protected override
       void
       CollectItems
       (
         DocumentState state,
         OutputContext context,
         ContentSource source,
         LayoutOptions layout,
         bool flag) {
      // OfType skips items that are not SourceItem, including nulls, and the new list replaces any
      // earlier one.
      itemRenderers = GetSource().GetItems().OfType<SourceItem>()

        .Select(item => {
            // Each item gets its own context built from the same arguments.
            ItemContext itemContext = new ItemContext(state, context, source, layout, flag);

            return state.GetRendererFactory().GetFactory(item)(itemContext);
              }).ToList();

    }
    protected override
      void

      WriteBody
      (
         ReportWriter      writer,
         DocumentState      state,
         OutputContext      context) {

      writer.BeginSection();

      Divider divider = GetTopDivider();

      if (!divider.IsEmpty()) {
        writer.WriteDivider(divider);
      }

      // This divider is written even when the top divider is empty.
      writer.WriteDivider(
        Divider.Create(
          GetSettings().GetWidth(),
          GetSettings().GetColor()));

      foreach (
            ItemRenderer renderer in itemRenderers) {
        renderer.Write(
          writer,
          state,
          context);
      }

      writer.EndSection();
    }
  }
