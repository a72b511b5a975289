/*
 * JPEG summary: size, component count, resolutions, orientation, and component lookup by id. It
 * also writes frames through an IFrameWriter using a byte pool.
 */
using System.Buffers;

internal interface IJpegInfo
{
    int Height();

    int Width();

    int GetComponentCount();

    double GetHorizontalResolution();

    double GetVerticalResolution();

    Orientation GetOrientation();

    bool HasComponent(
        int id,
        out bool isFirst
    );

    void WriteTo(
        IFrameWriter writer,
        DecoderOptions options,
        ArrayPool<byte> pool
    );
}
