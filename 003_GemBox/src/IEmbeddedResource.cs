/*
 * Embedded resource with a boolean flag, a location Uri and raw bytes, each read and written
 * through paired get and set methods.
 */
using System;

internal interface IEmbeddedResource
{
  bool GetFlag();

  void SetFlag(bool value);

  Uri GetLocation();

  void SetLocation(Uri location);

  byte[] GetData();

  void SetData(byte[] data);
}
