namespace GemBox.Document{public sealed partial class CommentEnd:Inline{public CommentEnd(DocumentModel document,Comment comment)
:base(document){this.comment=comment;Comment.Attach(this);}public Comment Comment{get{return comment;}}internal string GetLabel(){return
label;}internal void SetLabel(string a){label=a;}public override ElementType ElementType{get{return
ElementType.CommentEnd;}}internal override Element Clone(DocumentModel a){return new
CommentEnd(a,Comment.Attach(a,true)){Revision=Revision?.Clone()};}internal override void Accept(IElementVisitor
a){a.Visit(this);}}public sealed partial class CommentStart:Inline{public CommentStart(DocumentModel
document,Comment comment):base(document){this.comment=comment;Comment.Attach(this);}public Comment Comment{get{return
comment;}}public override ElementType ElementType{get{return
ElementType.CommentStart;}}internal override Element Clone(DocumentModel a){return new
CommentStart(a,Comment.Attach(a,false)){Revision=Revision?.Clone()};}internal override void
Accept(IElementVisitor a){a.Visit(this);}}}
