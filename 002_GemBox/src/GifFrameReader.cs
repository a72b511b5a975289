/*
 * Reads a GIF byte stream block by block, either decoding frames into an ImageFrame or gathering
 * PendingFrame records into a FrameCollection without pixels. Both entry points call ReadHeader
 * first, then loop on the block-type byte. Image separators (44) go to the frame readers, and
 * extension introducers (33) dispatch on the following label byte. The trailer (59), a zero byte
 * or end of stream ends the loop. The extension readers leave their results in graphicControl,
 * metadata and gifMetadata, so per-frame values must already be set when the next image separator
 * arrives; they are cleared after each frame. The shared color tables are disposed when either
 * loop ends, including on an exception.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

internal sealed partial class GifFrameReader : IAsyncResolver {
    private IMemoryOwner<byte> globalColorTable;
    private IMemoryOwner<byte> localColorTable;
    /// <summary>
    /// Scratch buffer shared by the fixed-size reads below; 16 bytes covers the largest of them,
    /// the 11-byte application identifier.
    /// </summary>
    private readonly byte[] buffer = new byte[16];
    private int colorTableLength;
    private ProcessingOptions? processingOptions;
    private ScreenDescriptor screenDescriptor;
    private GraphicControlExtension graphicControl;
    private ChunkHeader imageDescriptor;
    private readonly ImageCache configuration;
    private readonly MemoryPoolBase memoryPool;
    private readonly uint maxFrames;
    /// <summary>
    /// When true, ReadApplicationExtension passes over matching application extensions instead of
    /// adding XmpData to metadata.
    /// </summary>
    private readonly bool skipMetadata;
    /// <summary>
    /// Collects the XmpData found in application extensions and is handed to the FrameCollection
    /// result.
    /// </summary>
    private HuffmanTableSet metadata;
    private MetadataRecord2 gifMetadata;
    /// <summary>
    /// Initializes a new instance of the <see cref="GifFrameReader"/> class.
    /// </summary>
    public GifFrameReader(ImageCache? cache, ISearchableState state)  : base() {
        skipMetadata = state.IsEnabled();
        configuration = cache ?? ImageCache.GetDefault();
        // With a scope of 0 the frame limit is state.GetCount(); any other scope limits reading to
        // a single frame.
        maxFrames = (uint) (state.GetScope() == 0 ? state.GetCount() : 1);
        memoryPool = configuration.GetOptions();
    }
    /// <summary>
    /// Gets the configuration.
    /// </summary>
    public ImageCache Configuration => configuration;
    /// <summary>
    /// Gets the dimensions of the current image descriptor.
    /// </summary>
    public ColorSpace3 GetDescriptor() {
        return new ColorSpace3((int) imageDescriptor.GetRight(), (int) imageDescriptor.GetBottom());
    }
    /// <summary>
    /// Gets the memory pool.
    /// </summary>
    private MemoryPoolBase GetMemoryPool() {
        // Reads the pool from Configuration on each call, not from the memoryPool field captured
        // in the constructor.
        return Configuration.GetOptions();
    }
    /// <inheritdoc/>
    public ImageFrame<TPixel> DecodeImage<TPixel>(PooledReadStream stream, CancellationToken cancellationToken) where TPixel : unmanaged, IPixel<TPixel> {
        int blockType;
        uint frameCount = 0;
        ImageFrame<TPixel>? image = default;
        ImageSource4<TPixel>? previousFrame = default;
        try {
            ReadHeader(stream);
            blockType = stream.ReadByte();
            while (blockType != 0) {
                if (blockType == 44) {
                    // The counter advances only on a separator that arrives once previousFrame is
                    // set, and reaching maxFrames stops before that frame is read; e.g. with
                    // maxFrames 2 the second such separator ends the loop.
                    if (previousFrame != null && ++frameCount == maxFrames)
                        break;
                    this.ReadFrame(stream, ref image, ref previousFrame);
                    // Clears per-frame state so a frame without its own Graphic Control Extension
                    // does not inherit the previous frame's values.
                    imageDescriptor = default;
                    graphicControl = default;
                } else if (blockType == 33) {
                    // Labels are the GIF extension kinds: 249 graphic control, 254 comment, 255
                    // application and 1 plain text, which is skipped; any other label consumes
                    // nothing here, and the next byte is read as a block type.
                    switch (stream.ReadByte()) {
                    case 249:
                        ReadGraphicControlExtension(stream);
                        break;
                    case 254:
                        ReadComment(stream);
                        break;
                    case 255:
                        ReadApplicationExtension(stream);
                        break;
                    case 1:
                        SkipSubBlocks(stream, 0);
                        break;
                    }
                } else if (blockType == 59) {
                    break;
                }
                // ReadByte returns -1 at end of stream, which ends decoding just as a trailer
                // would.
                blockType = stream.ReadByte();
                if (blockType == -1)
                    break;
            }
        }
        finally {
            // Runs on normal exit and on exceptions alike, so the pooled color tables are released
            // whenever decoding stops.
            globalColorTable?.Dispose();
            localColorTable?.Dispose();
        }
        // A stream that yielded no decoded frame is reported as an error through
        // ErrorThrower.Fail.
        if (image == null)
            ErrorThrower.Fail(ResourceStrings.ResolveString(1898423880));
        return image;
    }
    /// <inheritdoc/>
    public ImportResult __nb75970f22beddb4438639c60(PooledReadStream stream, CancellationToken cancellationToken) {
        // Same block loop as DecodeImage, but ReadFrameInfo appends PendingFrame records to frames
        // instead of decoding pixels.
        int blockType;
        uint frameCount = 0;
        PendingFrame? frame = default;
        var frames = new List<PendingFrame>();
        try {
            ReadHeader(stream);
            blockType = stream.ReadByte();
            while (blockType != 0) {
                if (blockType == 44) {
                    if (frame != null && ++frameCount == maxFrames)
                        break;
                    ReadFrameInfo(stream, frames, ref frame);
                    imageDescriptor = default;
                    graphicControl = default;
                } else if (blockType == 33) {
                    switch (stream.ReadByte()) {
                    case 249:
                        ReadGraphicControlExtension(stream);
                        break;
                    case 254:
                        ReadComment(stream);
                        break;
                    case 255:
                        ReadApplicationExtension(stream);
                        break;
                    case 1:
                        SkipSubBlocks(stream, 0);
                        break;
                    }
                } else if (blockType == 59) {
                    break;
                }
                blockType = stream.ReadByte();
                if (blockType == -1)
                    break;
            }
        }
        finally {
            globalColorTable?.Dispose();
            localColorTable?.Dispose();
        }
        // A screen descriptor whose amqi and amqj are both 0 is rejected before the collection is
        // built.
        if (screenDescriptor.amqi() == 0 && screenDescriptor.amqj() == 0)
            ErrorThrower.ThrowDefaultError();
        // The result wraps the screen descriptor's amqp value and carries the metadata gathered
        // from application extensions.
        return new FrameCollection(new RawDataSource(screenDescriptor.amqp()), screenDescriptor.amqi(), screenDescriptor.amqj(), metadata);
    }
    /// <summary>
    /// Decodes Graphic Control Extension.
    /// </summary>
    private void ReadGraphicControlExtension(PooledReadStream stream) {
        // A Graphic Control Extension body is 6 bytes: the block size, four data bytes and the
        // block terminator.
        if (stream.Read(buffer, 0, 6) != 6)
            ErrorThrower.Fail(ResourceStrings.ResolveString(1898423934));
        graphicControl = GraphicControlExtension.lbw(buffer);
    }
    /// <summary>
    /// Decodes Image Descriptor.
    /// </summary>
    private void ReadImageDescriptor(PooledReadStream stream) {
        // The image descriptor that follows the separator byte is 9 bytes long.
        if (stream.Read(buffer, 0, 9) != 9)
            ErrorThrower.Fail(ResourceStrings.ResolveString(1898423938));
        imageDescriptor = ChunkHeader.Read(buffer);
        // A zero GetBottom or GetRight is rejected, so GetDescriptor never reports an empty frame
        // size.
        if (imageDescriptor.GetBottom() == 0 || imageDescriptor.GetRight() == 0)
            ErrorThrower.Fail(ResourceStrings.ResolveString(1898424013));
    }
    /// <summary>
    /// Decodes Logical Screen Descriptor.
    /// </summary>
    private void ReadLogicalScreenDescriptor(PooledReadStream stream) {
        // The logical screen descriptor is a fixed 7 bytes.
        if (stream.Read(buffer, 0, 7) != 7)
            ErrorThrower.Fail(ResourceStrings.ResolveString(1898424043));
        screenDescriptor = ScreenDescriptor.amqr(buffer);
    }
    private void ReadApplicationExtension(PooledReadStream stream) {
        // Position is taken after the size byte, so rewinding to it puts the stream back at the
        // start of the identifier.
        int blockSize = stream.ReadByte();
        long position = stream.Position;
        if (blockSize == 11) {
            stream.Read(buffer, 0, 11);
            // A matching identifier is parsed only when skipMetadata is false; otherwise it is
            // handled like any other application extension below.
            if (buffer.AsSpan().StartsWith(BinaryResources.axoj()) && !skipMetadata) {
                var extension = ApplicationExtension.ajfz(stream, memoryPool);
                if (extension.ajfy().Length != 0) {
                    metadata.lpa(new XmpData(extension.ajfy()));
                    return;
                }
                // When the parsed payload is empty, the stream is rewound and the identifier plus
                // all its sub-blocks are skipped from the start.
                stream.Position = position;
                SkipSubBlocks(stream, blockSize);
                return;
            }
            // For other identifiers, a first sub-block of exactly 3 bytes is read as a loop
            // record: bytes 1 and 2 go to LoopExtension, its LoopCount goes to
            // gifMetadata.SetVersion, then the one terminator byte is skipped.
            int subBlockSize = stream.ReadByte();
            if (subBlockSize == 3) {
                stream.Read(buffer, 0, 3);
                gifMetadata.SetVersion(LoopExtension.Read(buffer.AsSpan(1)).LoopCount());
                StreamExtensions4.SkipBytes(stream, 1);
                return;
            }
            // Any other first sub-block is skipped together with the sub-blocks after it.
            SkipSubBlocks(stream, subBlockSize);
        } else
            SkipSubBlocks(stream, blockSize);
    }
    /// <summary>
    /// Skips the given number of bytes and the data sub-blocks that follow.
    /// </summary>
    private static void SkipSubBlocks(PooledReadStream stream, int blockSize) {
        // Example: blockSize 11 followed by bytes 3, x, y, z, 0 skips 11 bytes, then 3 bytes, then
        // stops at the 0 terminator; a -1 from end of stream also ends the loop.
        if (blockSize > 0)
            StreamExtensions4.SkipBytes(stream, blockSize);
        int subBlockSize;
        while ((subBlockSize = stream.ReadByte()) > 0)
            StreamExtensions4.SkipBytes(stream, subBlockSize);
    }
    /// <summary>
    /// Propagates information from the <see cref="graphicControl"/> and the descriptors to the metadata of <paramref name="frame"/>.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ApplyFrameMetadata(PendingFrame frame) {
        // Graphic control depth is copied only when positive, the screen descriptor's index takes
        // priority over the image descriptor's, and SetTag is applied in every case.
        var snapshot = TableWriter.bboh(frame);
        if (graphicControl.lbs() > 0) {
            snapshot.SetDepth(graphicControl.lbs());
        }
        if (screenDescriptor.amqn() && screenDescriptor.amqo() > 0) {
            snapshot.SetIndex(screenDescriptor.amqo());
        } else if (imageDescriptor.IsFlagA() && imageDescriptor.GetLevelCount() > 0)
            snapshot.SetIndex(imageDescriptor.GetLevelCount());
        snapshot.SetTag(graphicControl.lbu());
    }
}
