using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using GemBox.Document;

internal sealed class XmlFragment {
    private readonly string name;
    private readonly Action<XmlWriter> writeAction;
    public XmlFragment(string name, Action<XmlWriter> writeAction = null) {
        this.name = name;
        this.writeAction = writeAction;
    }
    public string GetName() {
        return name;
    }
    public Action<XmlWriter> GetWriteAction() {
        return writeAction;
    }
}
