/*
 * Abstract tree node that keeps a parent link and prints itself as its kind, then subclass
 * details, then its value text in quotes. ToString is sealed, so subclasses shape the output only
 * through AppendDetails and GetValueText.
 */
using System.Linq;
using System.Text;

internal abstract class DocumentNode {
    private DocumentNode parent;

    internal DocumentNode() {
    }

    public abstract ContentKind GetKind();

    public DocumentNode GetParent() {
        return parent;
    }

    private void SetParent(DocumentNode value) {
        parent = value;
    }

    internal void AttachTo(DocumentNode value) {
        SetParent(value);
    }

    protected virtual void AppendDetails(StringBuilder stringBuilder) {
    }

    public virtual string GetValueText() {
        return string.Empty;
    }

    public sealed override string ToString() {
        var stringBuilder = new StringBuilder();

        stringBuilder.Append(GetKind()).Append(' ');

        AppendDetails(stringBuilder);

        string text = GetValueText();
        if (!string.IsNullOrEmpty(text)) {
            // Adds a separator only if the details did not already end with a space, so a single
            // space separates the value from the text before it.
            if (stringBuilder[stringBuilder.Length - 1] != ' ') {
                stringBuilder.Append(' ');
            }

            stringBuilder.Append('"');
            stringBuilder.Append(text);
            stringBuilder.Append('"');
        }

        // Drops one trailing space, so a node with no details and an empty value prints as just
        // its kind, not the kind plus a space.
        if (stringBuilder[stringBuilder.Length - 1] == ' ') {
            stringBuilder.Length--;
        }

        return stringBuilder.ToString();
    }
}
