using System.Globalization;

/// <summary>
/// Each node links to its parent and only its next sibling, so moving through the tree goes forward
/// only.
/// </summary>
internal sealed class Identifier : Binding
{
	#region Fields

	private bool isEscaped;
	private string text;
	private Identifier parent;
	private Identifier nextSibling;
	private fad scope;

	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="Identifier"/> class with text, an escaped flag and optionally an annotation.
	/// </summary>
	/// <param name="text">The text string.</param>
	/// <param name="isEscaped">A value indicating whether the text is escaped.</param>
	/// <param name="annotation">The annotation, or <b>null</b>.</param>
	public Identifier(string text, bool isEscaped, Annotation annotation = null)
	{
		this.text = text;
		// The escaped flag is set only here, so it stays fixed for the life of the node, while
		// SetText can still replace the text.
		this.SetIsEscaped(isEscaped);
		this.xde(annotation);
	}

	#endregion

	#region Methods

	/// <summary>
	/// Gets a value indicating whether the text is escaped.
	/// </summary>
	public bool IsEscaped()
	{
		return this.isEscaped;
	}

	private void SetIsEscaped(bool value)
	{
		this.isEscaped = value;
	}

	/// <summary>
	/// Returns the text string.
	/// </summary>
	public string Text()
	{
		return this.text;
	}

	/// <summary>
	/// Sets the text string.
	/// </summary>
	public void SetText(string text)
	{
		this.text = text;
	}

	/// <summary>
	/// Returns the text string.
	/// </summary>
	public override string ToString()
	{
		return this.Text();
	}

	/// <summary>
	/// Determines whether the character at the specified index is an other letter that is not combining.
	/// </summary>
	public static bool IsOtherLetterAt(string text, int index)
	{
		// Both tests must pass: the character must be in the Unicode OtherLetter category, and the
		// call on gdg must return false for the same index. text must not be null and index must
		// lie in the range 0 to text.Length - 1, or the indexer throws.
		return char.GetUnicodeCategory(text[index]) == UnicodeCategory.OtherLetter && !gdg.aupc(text, index);
	}

	public Identifier Parent()
	{
		return this.parent;
	}

	public void SetParent(Identifier parent)
	{
		this.parent = parent;
	}

	public Identifier NextSibling()
	{
		return this.nextSibling;
	}

	public void SetNextSibling(Identifier next)
	{
		this.nextSibling = next;
	}

	public fad Scope()
	{
		return this.scope;
	}

	public void SetScope(fad scope)
	{
		this.scope = scope;
	}

	#endregion

	#region Visitor Members

	public override Walker.Outcome AcceptVisitor(Walker walker)
	{
		return walker.bakb(this);
	}

	public override void AcceptEmitter(Walker walker, Context context)
	{
		walker.bajq(context, this);
	}

	public override double AcceptEvaluator(Walker walker)
	{
		return walker.bajp(this);
	}

	public override bool AcceptChecker(Filter filter)
	{
		return filter.aije(this);
	}

	#endregion

	#region Dynamic type

	public bij AsBij()
	{
		// Returns null when the value from xdd is not a bij, so callers must check the result.
		return this.xdd() as bij;
	}

	#endregion
}
