/*
 * Inline marker that opens a Comment's range. The constructor registers it with its Comment so
 * each refers to the other, and cloning wraps a cloned comment in the target document.
 */
namespace GemBox.Document;

public sealed partial class CommentStart
: Inline
{
	public CommentStart(DocumentModel document, Comment comment)
	: base(
		document)
	{
		this.comment = comment;
		this.Comment.SetCommentStart(this);
	}

	public Comment Comment =>
		this.comment;

	public override ElementType ElementType =>
		ElementType.CommentStart;

	internal override Element Clone(DocumentModel documentModel)
	{
		// GetClone gets false here, where CommentEnd passes true.
		var cloned = new CommentStart(documentModel, this.Comment.GetClone(documentModel, false));
		cloned.SetChangeInfo(this.GetChangeInfo()?.Clone());

		return cloned;
	}

	/// <inheritdoc/>
	internal override void Accept(ElementVisitor visitor)
	{
		visitor.Visit(this);
	}
}
