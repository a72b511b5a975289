/*
 * Bundles one instance of each per-document helper table with a running id counter. Everything is
 * created eagerly in the constructor and exposed through getters. Four of the helpers receive the
 * context itself, which gives them access to the other tables through the same getters.
 */
namespace GemBox.Document
{
    internal sealed class DocumentContext2
    {
        /// <summary>
        /// lastId starts at 0 and is only ever advanced by NextId.
        /// </summary>
        private uint lastId;
        private jzn styleSheet;
        private FatTableWriter numbering;
        private fdd fontTable;
        private TableWriter stringPool;
        private TableWriter bookmarkTable;
        private EndianConverter colorTable;
        private RootStorageWriter relationships;

        internal DocumentContext2()
        {
            // stringPool and bookmarkTable exist before any helper receiving this is built.
            // colorTable, numbering, fontTable and relationships are still null while jzn's
            // constructor runs.
            stringPool = new TableWriter();
            bookmarkTable = new TableWriter();
            styleSheet = new jzn(this);
            colorTable = new EndianConverter(true);
            numbering = new FatTableWriter(this);
            fontTable = new fdd(this);
            relationships = new RootStorageWriter(this);
        }

        #region mappings

        internal jzn GetStyleSheet() => styleSheet;

        internal FatTableWriter GetNumbering() => numbering;

        internal fdd GetFontTable() => fontTable;

        #endregion

        #region object mappings

        internal TableWriter GetStringPool() => stringPool;

        #endregion

        internal TableWriter GetBookmarkTable() => bookmarkTable;

        internal EndianConverter GetColorTable() => colorTable;

        public RootStorageWriter GetRelationships() => relationships;

        /// <summary>
        /// Pre-increment makes the first id 1 and then 2, 3 and so on, counted separately for each
        /// context.
        /// </summary>
        internal uint NextId()
        {
            return ++lastId;
        }
    }
}
