/*
 * Decides whether a file is small enough to index, preview or track references for. The three
 * named checks all pass through CanHandleFile, which reads the file's size from disk and hands it
 * to CanHandleFileSize, where byte limits are applied per document type.
 */
using System;
using System.IO;
using Contracts.Data;

namespace Contracts.IO
{
    public class FileSizeHelper
    {
        /// <summary>
        /// Determines if Synergy can index a file
        /// </summary>
        /// <param name="document">Type of file</param>
        public static bool CanIndexFile(Data.DocumentType document, string file)
        {
            return CanHandleFile(OperationType.Index, document, file);
        }

        public static bool CanPreviewFile(Data.DocumentType document, string file)
        {
            return CanHandleFile(OperationType.Preview, document, file);
        }

        public static bool CanTrackReferences(Data.DocumentType document, string file)
        {
            return CanHandleFile(OperationType.TrackReferences, document, file);
        }

        /// <summary>
        /// A path that does not exist returns false before any size lookup, so a missing file
        /// counts as "cannot handle" rather than raising from FileInfo.Length.
        /// </summary>
        public static bool CanHandleFile(OperationType operation, Data.DocumentType document, string file)
        {
            if (!File.Exists(file))
            {
                return false;
            }

            var file_info = new FileInfo(file);
            long file_size = file_info.Length;
            return CanHandleFileSize(operation, document, file_size);
        }

        public static bool CanHandleFileSize(OperationType operation, DocumentType document, long file_size)
        {
            // Example: a 30 MB DWG (31,457,280 bytes) fails indexing because it exceeds 26,214,400
            // bytes, yet passes preview. Document types with no case here fall through to true.
            switch (document)
            {
                case DocumentType.DWG:

                    if (operation == OperationType.Index)
                    {
                        if (file_size > 25L * 1024 * 1024) // Over 25MB, won't attempt to index
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return true;
                    }
                    break;

                case DocumentType.XML:
                    // The XML limit is 52,428,800 bytes; a file of exactly that size is still
                    // accepted because the test is strictly greater-than.
                    if (operation == OperationType.Index || operation == OperationType.Preview || operation == OperationType.TrackReferences)
                    {
                        if (file_size > (50L * 1024 * 1024)) // Over 50 MB, Don't attempt to handle.
                        {
                            return false;
                        }
                    }
                    break;
            }

            return true;
        }
    }
}
