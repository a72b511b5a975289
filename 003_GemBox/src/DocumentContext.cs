/*
 * Contract for a document context: it exposes a root node, a container and a version, can be
 * cloned, gives index-based access to items and keyed values, swaps items by index and resolves
 * services by type.
 */
using System;

internal interface DocumentContext
{
  IResourceProvider GetRootNode();

  int GetCount();

  DocumentProperties2 GetContainer();

  int GetVersion();

  DocumentContext Clone();

  ImageSize GetItemAt(int index);

  ClipPath GetValue(int index, object key);

  void SetValue(int index, object key, object value);

  IValueSource2 ExchangeItem(int index, IValueSource2 item);

  object ResolveService(Type serviceType);
}
