/*
 * Reads an XML part and fills the header-footer store reached through the load context's drawing
 * context. Run creates an instance and executes it. Process walks the root's children, adding a
 * parsed entry for one element name and setting the store's text for another. Each entry gets a
 * level attribute, a source reference and text values from its own children. The processor is
 * terminal and produces no output set.
 */
using System.Runtime.CompilerServices;

namespace GemBox.Spreadsheet
{
    internal sealed class HeaderFooterApplier : DocumentProcessor
    {
        private HeaderFooterApplier(string name, PackageLoadContext context) : base(name, context) {
        }

        private RichValueResolver GetResolver() {
            return base.GetLoadContext().GetDrawingContext();
        }

        /// <summary>
        /// This is the only way in because the constructor is private, and each call builds a fresh
        /// processor.
        /// </summary>
        public static void Run(string name, PackageLoadContext context) {
            new GemBox.Spreadsheet.HeaderFooterApplier(name, context).Execute();
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected override bool IsTerminal() {
            return true;
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected override UniqueItemSet CreateOutput() {
            // Output is null because results go straight into the store rather than into an item
            // set.
            return null;
        }

        /// <inheritdoc />
        protected override void Process(XElementHandle element) {
            this.ProcessChildren(element);
        }

        /// <inheritdoc />
        protected override void Finish() {
        }

        /// <summary>
        /// Children whose local names match neither label are skipped, and the enumerator is
        /// disposed even if parsing throws.
        /// </summary>
        private void ProcessChildren(XElementHandle element) {
            NodeEnumerator enumerator = element.TakeNodes().GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    XElementHandle child = enumerator.Current;
                    string name = child.GetLocalName();
                    if (name == StringTable.GetLabel(-535064595)) {
                        this.GetResolver().GetStore().GetHeaderFooter().GetEntries().Add(this.ParseEntry(child));
                    } else if (name == StringTable.GetLabel(-535091187)) {
                        // Repeated text elements overwrite one another, so the last one wins,
                        // while entries accumulate in document order.
                        this.GetResolver().GetStore().GetHeaderFooter().SetText(child.TakeText());
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }
        }

        private ParseState ParseEntry(XElementHandle element) {
            ParseState state = new ParseState();
            state.SetLevel(element.GetInt32Attribute(StringTable.GetLabel(-535622568)));
            NodeEnumerator enumerator = element.TakeNodes().GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    XElementHandle child = enumerator.Current;
                    string name = child.GetLocalName();
                    if (name == StringTable.GetLabel(-535064602)) {
                        // If several source elements appear, only the last one is kept, while each
                        // value element adds a TextValue in order.
                        state.SetSource(ParseSource(child));
                    } else if (name == StringTable.GetLabel(-535599790)) {
                        state.GetItems().Add(new TextValue(child.TakeValue()));
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }
            return state;
        }

        private static SourceReference ParseSource(XElementHandle element) {
            SourceReference source = new SourceReference();
            source.SetType(element[StringTable.GetLabel(-535599838)]);
            source.SetText(element.TakeValue());
            return source;
        }
    }
}
