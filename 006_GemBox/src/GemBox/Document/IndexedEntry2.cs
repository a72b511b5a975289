/*
 * A NamedLayer for a package node and index that returns fixed resource strings for its name,
 * caption and tooltip. Only the details text varies, ending with cgll() as a string.
 */
namespace GemBox.Document
{
    internal sealed class IndexedEntry2 : NamedLayer
    {
        public override string __nfbc8493aaa8f6beada00efc3()
        {
            return ResourceStrings.GetString(-1865390577);
        }

        public override string GetCaption()
        {
            return ResourceStrings.GetString(-1865390406);
        }

        public override string GetDetails()
        {
            return ResourceStrings.GetString(-1865390382) + cgll().ToString();
        }

        public override string GetTooltip()
        {
            return ResourceStrings.GetString(-1865390386);
        }

        public IndexedEntry2(PackageNode node, int index) : base(node, index)
        {
        }
    }
}
