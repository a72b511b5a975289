/*
 * Reads and writes the relationship part that belongs to a package part. Entries are kept in
 * insertion order in an ArrayList, and a Hashtable maps each Id to its list index for the string
 * indexer. Remove only marks entries as not visible. Hidden entries keep their Ids, still count in
 * Count and GetTypeCount, and can still be reached through the indexer, but SaveRels and the two
 * path queries skip them. Ids for new entries are random "GemRid" numbers, retried until one is
 * not already in the table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Collections;

namespace GemBox.Spreadsheet
{
    internal class SpreadsheetRelationship
    {
        #region Fields (5) 

        public string Rid;
        public string Type;
        public string Target;
        public string TargetMode;
        /// <summary>
        /// True when the entry is created. Remove clears it, which keeps the entry out of the saved
        /// file.
        /// </summary>
        public bool IsVisible;
 
        #endregion Fields 
 
        #region Constructors (1) 

        public SpreadsheetRelationship(string rid, string type, string target, string targetMode)
        {
            this.Rid = rid;
            this.Type = type;
            this.Target = target;
            this.TargetMode = targetMode;
            this.IsVisible = true;
        }

        #endregion Constructors 
    }

    internal class SpreadsheetRelationshipCollection : ICollection
    {
        #region Fields (3) 

        /// <summary>
        /// The list and the Id table are changed only together, through the private Add, so each Id
        /// maps to its position in the list.
        /// </summary>
        private ArrayList items;
        private Hashtable hashtable;
        /// <summary>
        /// Used only to generate candidate Ids in Add.
        /// </summary>
        private Random random = new Random();
 
        #endregion Fields 

        #region Constructors (1) 

        public SpreadsheetRelationshipCollection()
        {
            this.items = new ArrayList();
            this.hashtable = new Hashtable();
        }

        #endregion Constructors 

        #region Methods (8) 

        // Public Methods (7) 

        public void LoadRels(string partPath, PackageBuilderBase packageBuilder)
        {
            // The part's relationships live at a derived path, so "/xl/workbook.xml" reads
            // "/xl/_rels/workbook.xml.rels". If the package has no such part, the collection is
            // left as it is.
            string relationshipPath = GetRelationshipPathFromXmlFilePath(partPath);
            if (packageBuilder.Parts.ContainsKey(relationshipPath)) {
                Stream relsStream = packageBuilder.GetPart(relationshipPath);
                using (XmlTextReader reader = new XmlTextReader(relsStream)) {
                    // Setting the resolver to null stops the reader from fetching external DTDs or
                    // entities that the relationships XML refers to.
                    reader.XmlResolver = null;
                    while (Utilities.ReadToFollowing(reader, "Relationship")) {
                        string id = Utilities.GetReqAttrString(reader, "Id");
                        string target = Utilities.GetReqAttrString(reader, "Target");
                        string type = Utilities.GetReqAttrString(reader, "Type");
                        // TargetMode is optional. GetAttribute returns null when it is absent, and
                        // SaveRels then leaves the attribute out.
                        string targetMode = reader.GetAttribute("TargetMode");
                        SpreadsheetRelationship rel = new SpreadsheetRelationship(id, type, target, targetMode);
                        // If a file repeats an Id, both entries stay in the list, but the table
                        // points at the later one.
                        Add(rel);
                    }
                }
            }
        }

        public void SaveRels(string partPath, PackageBuilderBase packageBuilder)
        {
            string relationshipPath = GetRelationshipPathFromXmlFilePath(partPath);
            Stream relsStream = packageBuilder.CreatePart(
                relationshipPath, "application/vnd.openxmlformats-package.relationships+xml");
            // Writes UTF-8 without a byte order mark. WriteStartDocument(true) adds
            // standalone="yes" to the XML declaration.
            using (XmlTextWriter writer = new XmlTextWriter(relsStream, new UTF8Encoding(false))) {
                writer.WriteStartDocument(true);
                writer.WriteStartElement("Relationships");
                writer.WriteAttributeString("xmlns", "http://schemas.openxmlformats.org/package/2006/relationships");
                // Entries are written in insertion order, and hidden ones are skipped.
                foreach (SpreadsheetRelationship rel in this) {
                    if (rel.IsVisible) {
                        writer.WriteStartElement("Relationship");
                        writer.WriteAttributeString("Id", rel.Rid);
                        writer.WriteAttributeString("Type", rel.Type);
                        writer.WriteAttributeString("Target", rel.Target);
                        if (rel.TargetMode != null) writer.WriteAttributeString("TargetMode", rel.TargetMode);
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
        }

        public static string GetRelationshipPathFromXmlFilePath(string xmlFilePath)
        {
            // Path.GetDirectoryName may return backslashes on Windows, so they are turned into
            // forward slashes. For example, "/xl/worksheets/sheet1.xml" becomes
            // "/xl/worksheets/_rels/sheet1.xml.rels". An empty path maps to the package-level
            // "/_rels/.rels".
            if (xmlFilePath.Length > 0) {
                return Path.GetDirectoryName(xmlFilePath).Replace("\\", "/")
                    + "/_rels/" + Path.GetFileName(xmlFilePath) + ".rels";
            }
            return "/_rels/.rels";
        }

        public string Add(string type, string target, string targetMode)
        {
            string rid = null;
            int counter = 0;
            // Makes up to 1000 attempts at a random number from 0 to 999999 and keeps the first Id
            // not already in the table. Hidden entries still hold their Ids, so a new entry never
            // reuses one of them.
            for (; counter < 1000; counter++) {
                rid = "GemRid" + random.Next(1000000).ToString();
                if (hashtable[rid] == null) {
                    this.Add(new SpreadsheetRelationship(rid, type, target, targetMode));
                    break;
                }
            }
            // The counter reaches 1000 only when every attempt collided and the loop ended without
            // a break.
            if (counter == 1000) throw new SpreadsheetException("GemRid could not be assigned!");
            return rid;
        }

        public void Remove(string contentType)
        {
            foreach (SpreadsheetRelationship rel in this) {
                // Hides every entry of the given relationship type, not a single Id, and leaves
                // all of them in the list.
                if (rel.Type == contentType) rel.IsVisible = false;
            }
        }

        public ArrayList GetVisiblePathsCollection(string contentType)
        {
            ArrayList result = new ArrayList();
            foreach (SpreadsheetRelationship rel in this) {
                if (rel.IsVisible && rel.Type == contentType) result.Add(rel.Target);
            }

            return result;
        }

        public string GetFirstVisibleOccurrencePath(string contentType)
        {
            foreach (SpreadsheetRelationship rel in this) {
                if (rel.IsVisible && rel.Type == contentType) return rel.Target;
            }
            return null;
        }

        // Private Methods (1) 

        private void Add(SpreadsheetRelationship relationship)
        {
            // ArrayList.Add returns the new index, and that index is stored as the boxed value for
            // the Id.
            hashtable[relationship.Rid] = this.items.Add(relationship);
        }

        #endregion Methods 

        #region Indexers (1)

        public SpreadsheetRelationship this[string rid]
        {
            // Looks up the list index by Id, so hidden entries can still be found.
            get { return (SpreadsheetRelationship)this.items[(int)hashtable[rid]]; }
        }

        #endregion Indexers

        #region Properties (2) 

        public int GetTypeCount(string contentType)
        {
            int result = 0;
            foreach (SpreadsheetRelationship rel in this) {
                // Unlike the path queries, this count includes hidden entries.
                if (rel.Type == contentType) result++;
            }
            return result;
        }

        public int Count
        {
            get { return this.items.Count; }
        }

        #endregion Properties 

        #region ICollection Members (4) 

        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        public void CopyTo(Array array, int i)
        {
            this.items.CopyTo(array, i);
        }

        public object SyncRoot
        {
            get { return this.items.SyncRoot; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        #endregion ICollection Members
    }
}
