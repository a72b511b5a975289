using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// A configuration error that keeps the bare message and its detail lines apart from the composed
/// exception text.
/// </summary>
internal sealed class DetailedError : ConfigException
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string message;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IReadOnlyCollection<string> details;

    /// <summary>
    /// Passes an empty collection, never null, because BuildMessage reads details.Count.
    /// </summary>
    public DetailedError(string message):this(message,Array.Empty<string>()) {}

    public DetailedError(string message, IReadOnlyCollection<string> details):base(BuildMessage(message,details))
                                                            {
                                                                this.message= message;
                                                                this.details= details;
                                                            }

    public string GetMessage() => message;
    
    public IReadOnlyCollection< string> GetDetails()=> details;

    /// <summary>
    /// Gives three layouts. With no details the message is wrapped in fixed text. With one detail
    /// it sits on the same line as the message. With two or more details, each goes on its own line
    /// behind a fixed prefix.
    /// </summary>
    private static string BuildMessage(string message,IReadOnlyCollection<string> details)
    {
        if(details.Count== 0) return StringResources.GetString(1104342921)+message+StringResources.GetString(1104342973);

        if(details.Count== 1) return StringResources.GetString(1104342921)+message+StringResources.GetString(1104343002)+details.First();
        return $"{StringResources.GetString(1104342921)}{message}{StringResources.GetString(1104342790)}{Environment.NewLine}{string.Join(Environment.NewLine, details.Select(detail => StringResources.GetString(1104342919)+detail))}";
    }
}
