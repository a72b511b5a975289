namespace Contracts.Data.ChunkFileUpload {
    /// <summary>
    /// The state of a chunk-upload-session
    /// </summary>
    public enum ChunkUploadStatus {
        /// <summary>
        /// There is no chunk-upload session on the server associated
        /// with the ChunkUploader.SessionID
        /// </summary>
        None = 0,

        /// <summary>
        /// Client is in the process of uploading chunks
        /// </summary>
        UploadingChunks = 1,

        /// <summary>
        /// Client has finished uploading all the chunks and
        /// the server is assembling the chunks into a file.
        /// </summary>
        Finalizing = 2,

        /// <summary>
        /// Client has submited all the chunks and the server
        /// has assembled all the chunks into a file successfully.
        ///
        /// Any subsequent chunk-uploads to this session will fail.
        /// </summary>
        Success = 3,

        /// <summary>
        /// Client may or may not have submitted all the chunks but
        /// the server encountered errors before or during assembling
        /// the chunks into a file. The file may or may not have been
        /// created. Regardless the chunk-upload failed.
        ///
        /// NOTE: Files will not be left partially assembled on the server.
        /// </summary>
        Failed = 4
    }
}
