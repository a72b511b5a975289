/*
 * Supplies a fixed set of naming strings to KeyedBase for a package node, passing 0 as the second
 * base argument. The key, prefix, suffix and alternative name each come from the resource string
 * table, and the empty tag is an empty string.
 */
#pragma warning disable IDE0130 // Namespace does not match folder structure.
namespace GemBox.Document
{
    /// <exclude />
    internal sealed class DefaultNamingInfo : KeyedBase
    {
        internal DefaultNamingInfo(PackageNode document) : base(document, 0)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override string GetKey()
        {
            return ResourceStrings.GetString(-1865394703);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override string GetPrefix()
        {
            return ResourceStrings.GetString(-1865394750);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override string GetSuffix()
        {
            return ResourceStrings.GetString(-1865395084);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override string GetAltName()
        {
            return ResourceStrings.GetString(-1865388494);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override string GetEmptyTag()
        {
            // Unlike the other overrides, this one returns a literal, so no resource lookup
            // happens.
            return string.Empty;
        }
    }
}
