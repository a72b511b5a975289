/*
 * Writes a file's report entry: basic properties as value nodes, an optional check-out block, the
 * file's own visible attributes and, when the report parameters ask for them, inherited
 * attributes. CheckOut and Attribute build the nested elements.
 */
using System.Reflection;
using System.Xml;

namespace Contracts.Reports
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public static class File
    {
        public static void GenerateFileInfo(XmlDocument doc,
                                            XmlElement file_node,
                                            Contracts.Data.FileInfo file_info,
                                            Data.ReportParameters report_parameters)
        {
            Data.Report.AppendValueNode(doc, file_node, "name", file_info.file_name);
            Data.Report.AppendValueNode(doc, file_node, "path", file_info.path);
            Data.Report.AppendValueNode(doc, file_node, "type", file_info.file_type.ToString());
            // link_path is emitted only for linked files, so other file types carry no link_path
            // element.
            if(file_info.file_type==Contracts.Data.FileType.Linked)
                Data.Report.AppendValueNode(doc, file_node, "link_path", file_info.link_path);
            Data.Report.AppendValueNode(doc, file_node, "server_version", file_info.version.ToString());
            Data.Report.AppendValueNode(doc, file_node, "last_server_change", file_info.last_change_type.ToString());
            // The change time is converted to local time and written in round-trip "o" format,
            // matching the other report timestamps.
            Data.Report.AppendValueNode(doc, file_node, "last_change_time",
                file_info.last_change_time.ToLocalTime().ToString("o"));
            Data.Report.AppendValueNode(doc, file_node, "last_changed_by", file_info.last_user_name);
            Data.Report.AppendValueNode(doc, file_node, "file_size", file_info.file_size.ToString());

            // The check_out_status element appears only when active_check_out is set; with no
            // active check-out the element is absent.
            if (file_info.active_check_out != null)
            {
                XmlElement checkout_node = doc.CreateElement("check_out_status");
                CheckOut.GenerateCheckoutNode(doc, checkout_node, file_info.active_check_out);
                file_node.AppendChild(checkout_node);
            }

            XmlElement attributes = doc.CreateElement("file_attributes");
            file_node.AppendChild(attributes);
            Reports.Attribute.GenerateAttributeList(doc, attributes, file_info.attributes);
            file_node.AppendChild(attributes);
            
            // With this option on, inherited_attributes is added even when there are no flattened
            // parent attributes, and it is then left empty.
            if (report_parameters.FileParameters.IncludeInheritedAttributeValues)
            {
                XmlElement inherited_attribs = doc.CreateElement("inherited_attributes");
                file_node.AppendChild(inherited_attribs);
                if(file_info.flattened_parent_attributes!=null)
                    Reports.Attribute.GenerateAttributeList(doc, inherited_attribs, file_info.flattened_parent_attributes);
            }
        }

    }
}
