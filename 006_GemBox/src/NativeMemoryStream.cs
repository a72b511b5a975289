    internal sealed class NativeMemoryStream : global::System.IO.Stream {
        
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly long baseAddress;
        
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly long length;
        
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly global::System.IO.FileAccess access;
        
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private long position;
        
        public NativeMemoryStream(global::System.IntPtr address, long length, global::System.IO.FileAccess access) {
            this.baseAddress = address.ToInt64();
            this.length = length;
            this.access = access;
        }
        
        public override bool CanRead {
            get {
                return ((this.access & global::System.IO.FileAccess.Read) 
                            == global::System.IO.FileAccess.Read);
            }
        }
        
        public override bool CanWrite {
            get {
                return ((this.access & global::System.IO.FileAccess.Write) 
                            == global::System.IO.FileAccess.Write);
            }
        }
        
        public override bool CanSeek {
            get {
                return true;
            }
        }
        
        public override long Position {
            get {
                return this.position;
            }
            set {
                this.SetPosition(value);
            }
        }
        
        private void SetPosition(long value) {
            this.position = value;
        }
        
        public override long Length {
            get {
                return this.length;
            }
        }
        
        /// <summary>
        /// Clamps count to the bytes left before length; a negative remaining (position past the
        /// end after a seek) gives 0. Example: length 100, position 90, count 32 reads 10.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count) {
            long remaining = (this.length - this.position);
            if ((count > remaining)) {
                count = ((int)(global::System.Math.Max(0L, remaining)));
            }
            // Copies straight from unmanaged memory at baseAddress + position; nothing here checks
            // CanRead or whether the address is still valid, so the caller owns the memory's
            // lifetime.
            global::System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr((this.baseAddress + this.position)), buffer, offset, count);
            this.position = (this.position + count);
            return count;
        }
        
        public override void Write(byte[] buffer, int offset, int count) {
            // Writes go straight to baseAddress + position with no check against length or
            // CanWrite, so the caller must keep position + count within the block.
            global::System.Runtime.InteropServices.Marshal.Copy(buffer, offset, new System.IntPtr((this.baseAddress + this.position)), count);
            this.position = (this.position + count);
        }
        
        public override long Seek(long offset, global::System.IO.SeekOrigin origin) {
            switch (origin) {
                case global::System.IO.SeekOrigin.Current:
                    // Position is stored as given with no range check; reads past the end return 0
                    // bytes and ReadByte returns -1.
                    this.SetPosition((this.position + offset));
                    break;
                case global::System.IO.SeekOrigin.End:
                    this.SetPosition((this.length + offset));
                    break;
                default:
                    this.SetPosition(offset);
                    break;
            }
            return this.position;
        }
        
        public override void SetLength(long value) {
            throw new global::System.NotSupportedException();
        }
        
        public override void Flush() {
        }
        
        /// <summary>
        /// Returns -1 at or past length, matching the Stream contract for end of data.
        /// </summary>
        public override int ReadByte() {
            if ((this.position < this.length)) {
                byte value = global::System.Runtime.InteropServices.Marshal.ReadByte(new System.IntPtr((this.baseAddress + this.position)));
                this.position = (this.position + 1L);
                return value;
            }
            return -1;
        }
        
        public override void WriteByte(byte value) {
            global::System.Runtime.InteropServices.Marshal.WriteByte(new System.IntPtr((this.baseAddress + this.position)), value);
            this.position = (this.position + 1L);
        }
    }
