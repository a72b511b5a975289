/*
 * Disposable resource set exposing font and image collections, names and keys, a Create and Commit
 * pair, and TableStream lookup by name.
 */
using System;
using System.Collections.Generic;

internal interface IDocumentResources : IDisposable
{
	ICollection<jnu> GetFonts();

	ICollection<jnu> GetImages();

	ICollection<string> GetNames();

	ICollection<string> GetKeys();

	jnu Create();

	void Commit();

	TableStream Find(string name);
}
