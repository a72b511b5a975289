/*
 * Writes one association element per associated entity into a report XML element, each holding the
 * entity's name, type, path and description as value nodes built through Data.Report helpers.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace Contracts.Reports
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public static class Association
    {
        /// <summary>
        /// Generate all the associations into the XML doc
        /// </summary>
        public static void GenerateAssociations(XmlDocument doc,
                                                XmlElement elem,
                                                List<Data.AssociatedEntity> entities)
        {
            foreach (Data.AssociatedEntity assoc in entities)
            {
                // The name depends on the concrete association subtype: files use file_name,
                // folders folder_name, issue tickets Title, and the other recognised kinds name.
                // An unrecognised subtype leaves the name as an empty string instead of failing.
                string assoc_name = "";
                if (assoc is Data.AssociatedFileEntity)
                    assoc_name = (assoc as Data.AssociatedFileEntity).assoc_entity.file_name;
                else if (assoc is Data.AssociatedFolderEntity)
                    assoc_name = (assoc as Data.AssociatedFolderEntity).assoc_entity.folder_name;
                else if (assoc is Data.AssociatedProjectEntity)
                    assoc_name = (assoc as Data.AssociatedProjectEntity).assoc_entity.name;
                else if (assoc is Data.AssociatedTaskEntity)
                    assoc_name = (assoc as Data.AssociatedTaskEntity).assoc_entity.name;
                else if (assoc is Data.AssociatedTDProjectEntity)
                    assoc_name = (assoc as Data.AssociatedTDProjectEntity).assoc_entity.name;
                else if (assoc is Data.AssociatedIssueTicketEntity)
                    assoc_name = (assoc as Data.AssociatedIssueTicketEntity).assoc_entity.Title;

                XmlElement node_assoc = doc.CreateElement("association");
                Data.Report.AppendValueNode(doc, node_assoc, "entity_name", assoc_name);
                // The type is written as the string produced by Report.GetEntityTypeString rather
                // than the raw enum value.
                Data.Report.AppendValueNode(doc, node_assoc, "entity_type",
                    Data.Report.GetEntityTypeString(assoc.AssociatedEntityType));
                Data.Report.AppendValueNode(doc, node_assoc, "entity_path", assoc.path);
                Data.Report.AppendValueNode(doc, node_assoc, "description", assoc.description);

                // Each node is filled before being appended, so the output order matches the order
                // of the input list.
                elem.AppendChild(node_assoc);
            }
        }
    }
}
