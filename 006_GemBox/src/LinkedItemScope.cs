/*
 * Ties a PdfDocument2 and a set of ExtGStateResource objects together for the scope's lifetime.
 * The constructor registers the scope as the document's LinkScope, and Link records a resource and
 * points its Scope back here. Dispose undoes both links and also clears each resource's Source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

#nullable disable
internal sealed class LinkedItemScope : IDisposable
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private PdfDocument2 document;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly List<ExtGStateResource> resources = new List<ExtGStateResource>();

  public LinkedItemScope(PdfDocument2 target)
  {
    this.document = target;
    target.LinkScope = this;
  }

  public void Link(ExtGStateResource a)
  {
    this.resources.Add(a);
    a.Scope = this;
  }

  public void Dispose()
  {
    // A second Dispose stops here because the first one cleared the document reference.
    if (this.document == null)
      return;
    this.document.LinkScope = (LinkedItemScope) null;
    this.document = (PdfDocument2) null;
    foreach (ExtGStateResource resource in this.resources)
    {
      resource.Source = null;
      resource.Scope = (LinkedItemScope) null;
    }
    this.resources.Clear();
  }
}
