/*
 * Abstract exception that carries the Operand it concerns. Both its HelpLink and its related
 * object types come from the wx returned by the subclass's GetHelpLinkProvider. HelpLink is
 * read-only in practice, because the setter always throws NotSupportedException.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

internal abstract class ObjectException : DocumentException
	{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Operand sourceObject;

	private protected ObjectException(string message, Operand source) : base(message, null)
		{
		sourceObject = source;
		}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public Operand Value => sourceObject;

	public sealed override string HelpLink
		{
		get => this.GetHelpLinkProvider().rce();
		set => throw new NotSupportedException();
		}

	private protected abstract wx GetHelpLinkProvider();

	public IEnumerable<PdfObjectType> GetRelatedObjects()
		{
		// ToList materializes the sequence, so each call returns a new list.
		return ArrayAccessor.cxwc(this.GetHelpLinkProvider().rcb()).ToList();
		}
	}
