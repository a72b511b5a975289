#pragma warning disable CS0108
#nullable enable

internal interface IBufferProvider {
ImageBuffer<byte> GetBuffer();
}
