using System;
using System.Diagnostics;

internal interface DocumentBase {
    Canvas3 DecodeAsync(ExecutionSettings settings, System.IO.Stream stream, System.Threading.CancellationToken cancellationToken);
}
