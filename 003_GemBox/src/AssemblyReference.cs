/*
 * Stores an assembly name and an embedded flag, links to a parent, a sibling and a container
 * symbol, and routes each visitor or checker pass to the visitor method for this type.
 */
using System.Globalization;

internal sealed partial class AssemblyReference : EnclosingTarget
{
	public AssemblyReference(string name, bool isEmbedded, ReferenceOptions options = null)
	{
		this.assemblyName = name;
		this.SetEmbedded(isEmbedded);
		arcn(options);
	}


	public bool IsEmbedded()
	{
		return isEmbedded;
	}

	void SetEmbedded(bool value)
	{
		isEmbedded = value;
	}


	public string AssemblyName()
	{
		return assemblyName;
	}

	public void SetAssemblyName(string value)
	{
		assemblyName = value;
	}


	public override string ToString()
	{
		return AssemblyName();
	}


	public static bool IsOtherLetterAt(string text, int index)
	{
		// True only for a Unicode OtherLetter (such as a CJK ideograph) that pwz rejects; for 'A',
		// an uppercase letter, the && short-circuits and pwz is never called. An index outside
		// text throws IndexOutOfRangeException.
		return char.GetUnicodeCategory(text[index]) == UnicodeCategory.OtherLetter
			&& !CharacterHelper.pwz(text, index);
	}


	public AssemblyReference Parent()
	{
		return parentReference;
	}

	public void SetParent(AssemblyReference value)
	{
		parentReference = value;
	}


	public AssemblyReference Sibling()
	{
		return siblingReference;
	}

	public void SetSibling(AssemblyReference value)
	{
		siblingReference = value;
	}


	public ContainerSymbol Container()
	{
		return container;
	}

	public void SetContainer(ContainerSymbol value)
	{
		container = value;
	}


	/// <summary>
	/// Double dispatch, so the visitor's own method for AssemblyReference handles this node.
	/// </summary>
	public override SymbolVisitor.VisitResult AcceptTransform(SymbolVisitor visitor)
	{
		return visitor.wgx(this);
	}


	public override void AcceptWriter(SymbolVisitor visitor, OutputContext writer)
	{
		visitor.wgm(writer, this);
	}


	public override double AcceptMeasure(SymbolVisitor visitor)
	{
		return visitor.wgl(this);
	}


	public override bool AcceptChecker(ReferenceChecker checker)
	{
		return checker.ird(this);
	}


	public ModuleSymbol GetModule()
	{
		// Yields null rather than throwing when arcm's result is not a ModuleSymbol.
		return arcm() as ModuleSymbol;
	}
}
