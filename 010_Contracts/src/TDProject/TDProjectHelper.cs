/*
 * Writes a tab-separated remap file: first one line per model entry, then one per tin entry, each
 * holding the key, the mapped value and a kind label.
 */
using System.Collections.Generic;
using System.IO;
using Contracts.Data;
using System.Data.SqlClient;
using Contracts.Data.WebForms;
using System.Xml.Serialization;
using Contracts;
using System.Text;

namespace Contracts.TDProject
{
    public static class TDProjectHelper
    {
        public static void WriteRemapFile(Dictionary<string, string> model_remap, Dictionary<string, string> tin_remap, string file)
        {
            var wr_sb = new StringBuilder();

            foreach (var k in model_remap.Keys)
            {
                // For example, the pair "a" to "b" becomes the line "a<TAB>b<TAB>model", ended by
                // AppendLine's newline.
                wr_sb.AppendLine(string.Format("{0}\t{1}\tmodel", k, model_remap[k]));
            }

            foreach (var k in tin_remap.Keys)
            {
                wr_sb.AppendLine(string.Format("{0}\t{1}\ttin", k, tin_remap[k]));
            }

            // The text is written through Contracts.IO.File, not System.IO.File.
            Contracts.IO.File.WriteAllText(file, wr_sb.ToString());
        }
    }
}
