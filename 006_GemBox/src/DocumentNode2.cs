/*
 * Root component that ties a PDF dictionary to a PdfDocument and exposes the dictionary's info
 * entry through an inheritable key. One constructor wraps an existing dictionary and registers it
 * with an existing document, while the other creates a fresh dictionary and builds a new document
 * from the source handle. In both, the dictionary's cyty field points back at this node. As an
 * IXRefHost it reports the index given to SetState, returns its own dictionary and document from
 * two members and null from the rest, and forwards Execute to the dictionary's cptu.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GemBox;

#nullable restore

internal sealed class DocumentNode2 : ComponentBase, IXRefHost
{
	internal DocumentNode2(PdfDictionary sourceElement, PdfDocument content)
	{
		// The index stays -1 until SetState runs, and IXRefHost.GetIndex returns it as is.
		state = -1;
		bhtv = sourceElement;
		bhtv.cyty = this;

		document = content;
		document.cqdw(bhtv);
	}

	internal DocumentNode2(NodeSource source)
	{
		state = -1;
		bhtv = PdfDictionary.Create();
		bhtv.cyty = this;

		document = new((DocumentHandle)source, bhtv, false);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor infoKey = new(ResourceStrings.GetString(-1864713067), PdfObjectType2.Dictionary, 466, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	internal override DataSource2 Source => bhtv;
	internal override PdfDictionary GetDocument() => bhtv;
	private protected override bool IsRoot() => true;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfDocument document;

	internal override PdfDocument GetCursor() => document;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int state;

	public PdfDictionary GetInfo() => (PdfDictionary)bhtv.GetInheritableValue(infoKey);

	internal void SetInfo(PdfDictionary source)
	{
		bhtv.SetInheritableValue(infoKey, source);
	}

	internal void SetState(int value)
	{
		state = value;
	}

	internal override void Execute()
	{
		bhtv.cptu();
	}

	public override string ToString() => StringFormatter.amed(ResourceStrings.GetString(-1864713062), GetInfo().cptf().blpr());

	int IXRefHost.GetIndex() => state;

	long? IXRefHost.__ne9642ada8093fadf59a7ab35() => null;

	PdfDictionary IXRefHost.__n1e5c794ddfd11a3197427685() => null;

	PdfDictionary IXRefHost.__n0beced6e0df50d5c991bab5b() => null;

	PdfArray IXRefHost.GetNodeList() => null;

	PdfDictionary IXRefHost.__nb21f7d8a568aa40ca8c11689() => bhtv;

	PdfDocument IXRefHost.GetCursor() => document;

	void IXRefHost.Execute() => Execute();
}
