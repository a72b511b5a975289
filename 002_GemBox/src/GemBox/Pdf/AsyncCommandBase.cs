/*
 * Declares an abstract command base with no members of its own, combining BaseCommand with the
 * IHandleOwner, IDisposable and ICacheResource contracts.
 */
using System;

namespace GemBox.Pdf;

internal abstract class AsyncCommandBase : BaseCommand, IHandleOwner, IDisposable, ICacheResource
{
}
