/*
 * Reads XML into a DrawingScope through the DocumentProcessor base. Run builds the importer and
 * starts adcp, and each element goes to ParseContent, which loads its text as XML and walks the
 * children. Children with one local name become DrawingEntry objects added to the store's list,
 * and another name passes its text to the store. Commit finally hands the scope to the store
 * reached through the resolver.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class SheetImporter : DocumentProcessor
{
	#region Fields

	private DrawingScope scope = new DrawingScope();

	#endregion

	#region Constructor

	private SheetImporter(String fileName, PackageLoadContext context) : base(fileName, context)
	{
	}

	#endregion

	#region Static methods

	private RichValueResolver GetResolver()
	{
		return this.adck().GetDrawingContext();
	}

	public static void Run(String fileName, PackageLoadContext context)
	{
		var importer = new SheetImporter(fileName, context);
		importer.adcp();
	}

	#endregion

	#region Protected methods

	[SpecialName]
	protected override bool IsRootElement() => true;

	[SpecialName]
	protected override UniqueItemSet GetTarget() => this.scope;

	protected override void ProcessElement(XElementHandle element)
	{
		this.ParseContent(element);
	}

	protected override void Commit()
	{
		this.GetResolver().GetStore().chxs().clno(this.scope);
	}

	#endregion

	#region Private methods

	/// <summary>
	/// The text goes to adcr before it is parsed. After the children are read, the result of adcm
	/// is passed to clnq.
	/// </summary>
	private void ParseContent(XElementHandle element)
	{
		String text = element.TakeText();
		this.adcr(text);
		XElementHandle.Load(text, new Action<XElementHandle>(this.ReadChildren));
		this.GetResolver().GetStore().chxs().clnq(this.adcm());
	}

	/// <summary>
	/// Each recognised child passes the same attribute to one of three setters on the entry, and
	/// unrecognised children are ignored.
	/// </summary>
	private DrawingEntry ReadEntry(XElementHandle element)
	{
		var entry = new DrawingEntry();
		var enumerator = element.TakeNodes().blqj();
		try
		{
			while (enumerator.MoveNext())
			{
				var child = enumerator.Current;
				String name = child.GetLocalName();
				if (name == StringTable.GetLabel(-535372963))
					entry.poj(child[StringTable.GetLabel(-535811653)]);
				else if (name == StringTable.GetLabel(-535064801))
					entry.pol(child[StringTable.GetLabel(-535811653)]);
				else if (name == StringTable.GetLabel(-535080222))
					entry.pon(child[StringTable.GetLabel(-535811653)]);
			}
		}
		finally
		{
			enumerator.Dispose();
		}

		return entry;
	}

	private void ReadChildren(XElementHandle element)
	{
		// The enumerator is disposed in finally, so it is released even if adding an entry throws.
		var enumerator = element.TakeNodes().blqj();
		try
		{
			while (enumerator.MoveNext())
			{
				var child = enumerator.Current;
				String name = child.GetLocalName();
				if (name == StringTable.GetLabel(-535064825))
					this.GetResolver().GetStore().chxs().clnr().Add(this.ReadEntry(child));
				else if (name == StringTable.GetLabel(-535091187))
					this.GetResolver().GetStore().chxs().clnt(child.TakeText());
			}
		}
		finally
		{
			enumerator.Dispose();
		}
	}

	#endregion
}
