/*
 * Represents a document node that starts out holding an id record, plus a nested header that
 * renders itself as text. The parameterless node constructor uses id 0. The header's ToString
 * writes two quoted values and six labelled lines. It then writes one line per awmd pair, followed
 * by awme when that is not null.
 */
using System.Collections.Generic;
using System.Text;

internal sealed partial class DocumentNode : ReadableBase<DocumentNode>
{
    public DocumentNode() : this(0u)
    {
    }

    public DocumentNode(uint id)
    {
        // The id record is added through xrw as the node's first content.
        xrw(new IdRecord(id));
    }

    public sealed partial class DocumentHeader
    {
        private DocumentHeader()
        {
            // The header starts with an empty list of extra key/value fields.
            extraFields = new List<KeyValuePair<string, string>>();
        }

        public override string ToString()
        {
            var builder = new StringBuilder(Resources.apvr(-77116719));
            builder.Append(xsm()).Append('"').AppendLine();
            builder.Append(Resources.apvr(-77116723)).Append(xso()).Append('"').AppendLine();
            builder.Append(Resources.apvr(-77116695)).Append(xsq()).AppendLine();
            builder.Append(Resources.apvr(-77116877)).Append(xss()).AppendLine();
            builder.Append(Resources.apvr(-77116845)).Append(xsu()).AppendLine();
            builder.Append(Resources.apvr(-77116809)).Append(xsw()).AppendLine();
            builder.Append(Resources.apvr(-77116015)).Append(xsy()).AppendLine();
            builder.Append(Resources.apvr(-77115973)).Append(xta()).AppendLine();
            foreach (KeyValuePair<string, string> field in awmd)
                builder.Append(Resources.apvr(-77115938)).Append(field.Key).Append(Resources.apvr(-77166375)).Append(field.Value).AppendLine();
            if (awme != null)
                builder.AppendLine(awme);
            return builder.ToString();
        }
    }
}
