/*
 * Stores a key fixed at construction with a settable position and title, and hands back that title
 * and position when the base type resolves a title.
 */
namespace GemBox.Document
{
    internal sealed class CachedEntry : SelectableValue
    {
        private int position;

        private string title;

        private string key;

        internal CachedEntry(string key) => this.key = key;

        public int GetPosition() => this.position;

        public void SetPosition(int position) => this.position = position;

        public string GetTitle() => this.title;

        public void SetTitle(string title) => this.title = title;

        public string GetKey() => this.key;

        protected override string ResolveTitle(bool newFixedDocumentTag, ResultSink document, FilterOptions resolver, ref OutputBuffer contentParameters, ref string path, ref string element, ref int startIndex) {
            // Of the ref arguments, only startIndex is written; path, element and
            // contentParameters keep the caller's values.
            startIndex = this.GetPosition();

            return this.GetTitle();
        }
    }
}
