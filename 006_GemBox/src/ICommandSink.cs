using System;
using System.Diagnostics;

internal interface ICommandSink : IStreamCopyable {
    void Accept(Container container);
}
