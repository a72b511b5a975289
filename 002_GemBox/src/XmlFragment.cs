/*
 * Holds a name and an optional callback that writes XML to an XmlWriter; the callback is null when
 * omitted, and neither value changes after construction.
 */
using System;

internal sealed class XmlFragment
{
	private readonly string name;

	private readonly Action<System.Xml.XmlWriter> writeAction;


	public XmlFragment(string name, Action<System.Xml.XmlWriter> writeAction = null)
	{
		this.name = name;
		this.writeAction = writeAction;
	}


	public string GetName()
	{
		return name;
	}

	public Action<System.Xml.XmlWriter> GetWriteAction()
	{
		return writeAction;
	}
}
