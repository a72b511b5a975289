/*
 * Inline marker that closes a Comment's range. The constructor links the marker and its Comment
 * both ways, and cloning rebuilds that link in another document. It also carries a text string
 * through internal accessors.
 */
namespace GemBox.Document;

public sealed partial class CommentEnd
: Inline
{
	public CommentEnd(DocumentModel document, Comment comment)
	: base(
		document)
	{
		this.comment = comment;
		this.Comment.SetCommentEnd(this);
	}

	public Comment Comment =>
		this.comment;

	internal string GetText()
	{
		return this.text;
	}

	internal void SetText(string value)
	{
		this.text = value;
	}

	public override ElementType ElementType =>
		ElementType.CommentEnd;

	internal override Element Clone(DocumentModel documentModel)
	{
		var cloned = new CommentEnd(documentModel, this.Comment.GetClone(documentModel, true));
		// Change info is cloned rather than shared; when there is none, null is passed.
		cloned.SetChangeInfo(this.GetChangeInfo()?.Clone());

		return cloned;
	}

	/// <inheritdoc/>
	internal override void Accept(ElementVisitor visitor)
	{
		visitor.Visit(this);
	}
}
