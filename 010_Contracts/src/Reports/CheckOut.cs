/*
 * Fills a check-out element with the name of the user holding the check-out and the check-out
 * time, converted to local time and written in the round-trip "o" ISO 8601 format.
 */
using System.Reflection;
using System.Xml;

namespace Contracts.Reports
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public static class CheckOut
    {
        public static void GenerateCheckoutNode(XmlDocument doc,
                                                XmlElement checkout_node,
                                                Data.CheckOutInfo file_info)
        {
            Data.Report.AppendValueNode(doc, checkout_node, "checked_out_by", file_info.checkout_user_name);
            Data.Report.AppendValueNode(doc, checkout_node, "checked_out_time",
                file_info.checkout_time.ToLocalTime().ToString("o"));
        }
    }
}
