/*
 * ByteGrid is a GridBase that only forwards its constructor arguments. DictionaryProxy is an entry
 * collection backed by a PdfArray. Its static constructor registers a factory with DataSource2,
 * which is the only way to create instances because the constructor is private. Each instance
 * links itself back onto its array and converts items through acj.
 */
using System;

namespace GemBox.Document
{
    internal sealed class ByteGrid : GridBase
    {
        public ByteGrid(int width, int height, byte bitDepth) : base(width, height, bitDepth)
        {
        }
    }

    internal sealed class DictionaryProxy : EntryCollectionBase<acj>
    {
        #region metadata

        /// <summary>
        /// The requirement pairs the Dictionary object type with 476 and marks the entry as
        /// Required. It is passed to the base class by every instance.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly RequirementWrapper requirement =
            new RequirementWrapper(PdfObjectType2.Dictionary, 476, PdfRequirement.Required);

        #endregion

        #region construction

        static DictionaryProxy()
        {
            // The factory registration runs once, the first time the DictionaryProxy type is
            // initialized.
            DataSource2.bnmd(TypeFactory.axrj<DictionaryProxy>(new Func<PdfArray, DictionaryProxy>(element => new DictionaryProxy(element))));
        }

        private DictionaryProxy(PdfArray element) : base(requirement)
        {
            array = element;
            // The back-reference lets code holding only the array reach this proxy through cyty.
            // Source and GetSource both return this same array.
            array.cyty = this;
        }

        #endregion

        #region override members

        internal override DataSource2 Source => array;

        #endregion

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly PdfArray array;

        [System.Runtime.CompilerServices.SpecialName]
        internal override PdfArray GetSource() => array;

        /// <summary>
        /// Each item is converted by calling __n40a31f4507e2f97af99c23f0 on it.
        /// </summary>
        private protected override Operand ConvertItem(acj value) => value.__n40a31f4507e2f97af99c23f0();
    }
}
