/*
 * Decoder with an owner Handle that reads an Extent from a ByteSource with cancellation.
 */
using System.Threading;

internal interface ImageDecoder2
{
    Handle GetOwner();

    Extent ReadImage(
        ByteSource source,
        CancellationToken cancellationToken
    );
}
