using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;
using System.Xml;
using GemBox.Presentation.Vba;

internal abstract class XmlWriterBase
{
	protected XmlWriter writer;
	protected XmlDocument document;

	public XmlWriterBase(XmlWriter writer)
	{
		this.writer = writer;
		this.document = new XmlDocument();
	}
}
