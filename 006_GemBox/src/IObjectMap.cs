/*
 * Map contract: parent and depth, count with indexed entries, keyed lookup and store, indexed
 * replace, and lookup by Type.
 */
using System;

internal interface IObjectMap
{
	IElementSource GetTable();

	int GetCount();

	ISignatureDetails GetMetrics();

	int GetDepth();

	IObjectMap GetParent();

	SizeD GetEntry(int index);

	BoundingBox6 Lookup(int key, object? value);

	void Store(int key, object? value, object? state);

	ExportOptionsBase Replace(int index, ExportOptionsBase options);

	object? Resolve(Type type);
}
