/*
 * Source giving a base Uri and in-memory streams for related items found by path and relationship
 * kind.
 */
using System;
using System.IO;

internal interface IResourceBase
{
  Uri GetBaseUri();

  MemoryStream GetRelatedStream(string path, RelationshipKind kind);
}
