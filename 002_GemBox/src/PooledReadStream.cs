/// <summary>
/// Read-only, seekable stream over a readable, seekable base stream that serves reads from a pinned
/// block rented from ArrayPool, sized by the cache's entry limit. A logical position is kept apart
/// from the base stream's position, and the base stream is moved to it only when a block load, a
/// direct read or Flush needs it. Requests larger than the block skip it and read straight into the
/// caller's buffer. Smaller requests that would run past the block's end reload the block from the
/// current position. ReadByte at the end and span reads that return nothing increment a
/// read-overrun counter.
/// </summary>
internal sealed class PooledReadStream : System.IO.Stream
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int lastBlockIndex ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] blockBuffer ;
    /// <summary>
    /// Not readonly because Dispose is called on it; on a readonly struct field that call would run
    /// on a defensive copy.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Buffers.MemoryHandle blockHandle ; // struct, non-readonly.
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly unsafe byte* blockPointer ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int blockPosition ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private long position ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool disposed ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int readOverrun ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int bufferSize ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly long length ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool canWrite ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.IO.Stream baseStream ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool canRead = true ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool canSeek = true ;

    /// <summary>
    /// Order matters here. Position is set while bufferSize is still 0, so the setter takes its
    /// seek branch and moves the base stream. The block is then rented and pinned, and
    /// blockPosition = bufferSize leaves it unloaded until the first read.
    /// </summary>
    public unsafe PooledReadStream ( ImageCache cache , System.IO.Stream stream ) {
        Guard2.RequireNotNull ( cache , ResourceStrings.ResolveString ( 1898441915 ) );
        Guard2.RequireTrue ( stream.CanRead , ResourceStrings.ResolveString ( 1898439893 ) , ResourceStrings.ResolveString ( 1898412042 ) );
        Guard2.RequireTrue ( stream.CanSeek , ResourceStrings.ResolveString ( 1898439893 ) , ResourceStrings.ResolveString ( 1898412073 ) );

        if ( stream.CanWrite )
            stream.Flush (); // Ensure all data is written.

        baseStream = stream ;
        length = stream.Length ;
        Position = ( int ) stream.Position ;
        bufferSize = cache.GetEntryLimit () ;
        lastBlockIndex = GetBufferSize () - 1 ;
        blockBuffer = System.Buffers.ArrayPool<byte>.Shared.Rent ( GetBufferSize () );
        blockHandle = new System.Memory<byte> ( blockBuffer ).Pin ();
        blockPointer = ( byte* ) blockHandle.Pointer ;
        blockPosition = GetBufferSize () ;
    }

    public int GetReadOverrun () {
        return readOverrun ;
    }

    private void SetReadOverrun ( int value ) {
        readOverrun = value ;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public int GetBufferSize () {
        return bufferSize ;
    }

    public override long Length => length ;

    public override long Position
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => position ;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set {
            Guard2.RequireLessThan ( value , 0 , ResourceStrings.ResolveString ( 1898412104 ) );
            // Moves within the loaded block when the target lies inside it; otherwise the base
            // stream is sought and the block dropped.
            if ( TryGetBlockOffset ( value , out var offset ) )
             {
                blockPosition = ( int ) offset ;
                position = value ;
            } else {
                GetBaseStream ().Seek ( value , System.IO.SeekOrigin.Begin );
                position = value ;
                blockPosition = GetBufferSize () ; // will cause block to be loaded on next read
            }
        }
    }

    public override bool CanRead => canRead ;

    public override bool CanSeek => canSeek ;

    public override bool CanWrite => canWrite ;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public long GetRemaining () {
        return Length - Position ;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public System.IO.Stream GetBaseStream () {
        return baseStream ;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override unsafe int ReadByte () {
        // At or past Length, returns -1 and counts the overrun without touching the block.
        if ( position >= Length )
         {
            int res = GetReadOverrun ();
            SetReadOverrun ( res + 1 );
            return -1 ;
        }
        // Loads a block when the current one is used up or was dropped, since blockPosition equals
        // bufferSize in both cases.
        if ( blockPosition > lastBlockIndex )
         {
            FillBlock ();
        }
        position ++ ;
        return blockPointer [ blockPosition ++ ];
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override int Read ( byte[] buffer , int offset , int count ) {
        // Example with bufferSize 4096: a count of 5000 reads direct. With blockPosition 4000 and
        // count 200, the block is reloaded from the current position, so the unread 96-byte tail
        // is read again from the base stream, and 200 bytes are then copied from offset 0.
        // Anything else copies from the current block.
        if ( count > GetBufferSize () )
            return ReadDirect ( buffer , offset , count );
        if ( count + blockPosition > GetBufferSize () )
            return FillAndReadFromBlock ( buffer , offset , count );
        return ReadFromBlock ( buffer , offset , count );
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override int Read ( System.Span<byte> buffer ) {
        int blockLength = buffer.Length;
        if ( blockLength > GetBufferSize () )
            return ReadDirect ( buffer );
        if ( blockLength + blockPosition > GetBufferSize () )
            return FillAndReadFromBlock ( buffer );
        return ReadFromBlock ( buffer );
    }

    public override void Flush () {
        var source = GetBaseStream ();
        // Nothing is written, since Write throws; this only brings the base stream to the logical
        // position and drops the block.
        if ( position != source.Position )
         {
            source.Seek ( position , System.IO.SeekOrigin.Begin );
            position = ( int ) source.Position ;
        }
        blockPosition = GetBufferSize () ; // will cause block to be loaded on next read
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override long Seek ( long offset , System.IO.SeekOrigin origin ) {
        // Each case goes through the Position setter, so the block is kept or dropped as it
        // decides; an unrecognised origin leaves the position unchanged.
        switch ( origin )
         {
            case System.IO.SeekOrigin.Begin : Position = offset ; break ;
            case System.IO.SeekOrigin.Current : Position += offset ; break ;
            // End is computed as Length plus offset, so a negative offset moves backward from the
            // end.
            case System.IO.SeekOrigin.End : Position = Length + offset ; break ;
        }

        return position ;
    }

    public override void SetLength ( long value ) {
        throw new System.NotSupportedException () ;
    }

    public override void Write ( byte[] buffer , int offset , int count ) {
        throw new System.NotSupportedException () ;
    }

    protected override void Dispose ( bool disposing ) {
        // The handle is released before the array goes back to the pool, and blockPointer must not
        // be used afterwards. The base stream itself is only repositioned, not disposed.
        if ( disposed )
            return ; // Object already disposed -> don't dispose twice.
        disposed = true ;
        blockHandle.Dispose () ;
        System.Buffers.ArrayPool<byte>.Shared.Return ( blockBuffer );
        Flush () ; // ensure that final position is written to the underlying stream before disposing.
        base.Dispose ( true ) ;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private bool TryGetBlockOffset ( long target , out long offset ) {
        offset = target - position + blockPosition ;
        return blockPosition < GetBufferSize () && offset > -1 && offset < GetBufferSize ();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void FillBlock () {
        var source = GetBaseStream ();
        if ( position != source.Position )
         {
            source.Seek ( position , System.IO.SeekOrigin.Begin );
        }
        int bufferRead = 0 ;
        int totalRead ;
        do
         {
            totalRead = source.Read ( blockBuffer , bufferRead , GetBufferSize () - bufferRead );
            bufferRead += totalRead ;
        }
        while ( bufferRead < GetBufferSize () && totalRead > 0 );

        blockPosition = 0 ;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private int ReadFromBlock ( System.Span<byte> destination ) {
        // Clamps to the bytes left before Length, so fewer bytes than asked can come back near the
        // end; a clamp to zero is counted as an overrun.
        int count = ClampToRemaining ( destination.Length );
        blockBuffer.AsSpan ( blockPosition , count ).CopyTo ( destination );
        position += count ;
        blockPosition += count ;
        CountEmptyRead ( count );
        return count ;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private int ReadFromBlock ( byte[] buffer , int offset , int count ) {
        // The callers in Read have already ensured that count plus blockPosition fits in the
        // block, and the clamp keeps the copy within Length.
        int copied = ClampToRemaining ( count );
        CopyFromBlock ( buffer , offset , copied );
        position += copied ;
        blockPosition += copied ;
        return copied ;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private int FillAndReadFromBlock ( System.Span<byte> destination ) {
        FillBlock ();
        return ReadFromBlock ( destination );
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private int FillAndReadFromBlock ( byte[] buffer , int offset , int count ) {
        FillBlock ();
        return ReadFromBlock ( buffer , offset , count );
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private int ReadDirect ( System.Span<byte> destination ) {
        var source = GetBaseStream ();
        if ( position != source.Position )
         {
            source.Seek ( position , System.IO.SeekOrigin.Begin );
        }
        int count = destination.Length ;
        int totalRead = 0 ;
        int bufferRead ;
        do
         {
            bufferRead = source.Read ( destination.Slice ( totalRead , count - totalRead ) );
            totalRead += bufferRead ;
        }
        while ( totalRead < count && bufferRead > 0 );
        Position += totalRead ;
        CountEmptyRead ( totalRead );
        return totalRead ;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private int ReadDirect ( byte[] buffer , int offset , int count ) {
        var source = GetBaseStream ();
        if ( position != source.Position )
         {
            source.Seek ( position , System.IO.SeekOrigin.Begin );
        }
        int totalRead = 0 ;
        int bufferRead ;
        do
         {
            bufferRead = source.Read ( buffer , totalRead + offset , count - totalRead );
            totalRead += bufferRead ;
        }
        while ( totalRead < count && bufferRead > 0 );
        Position += totalRead ;
        return totalRead ;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private int ClampToRemaining ( int count ) {
        // Example: Length 100 and position 95 turn a request for 10 into 5; a position of 120,
        // reached by seeking past the end, gives 0.
        long remaining = Length - position ;
        if ( remaining > count )
            return count ;
        if ( remaining < 0 )
            return 0 ;
        return ( int ) remaining ;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private unsafe void CopyFromBlock ( byte[] destination , int offset , int count ) {
        // Copies of up to 8 bytes go byte by byte through the pinned pointer, from the last byte
        // down; a count of 3 writes offsets 2, 1 and then 0, and a count of 0 writes nothing.
        // Larger copies use Buffer.BlockCopy starting at blockPosition.
        if ( count < 9 )
         {
            int i = count ;
            int start = blockPosition ;
            var source = blockPointer ;
            while ( -- i > -1 )
            {
                destination [ offset + i ] = source [ start + i ] ;
            }
        } else {
            System.Buffer.BlockCopy ( blockBuffer , blockPosition , destination , offset , count );
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void CountEmptyRead ( int count ) {
        if ( count == 0 )
        {
            int res = GetReadOverrun ();
            SetReadOverrun ( res + 1 );
        }
    }
}
