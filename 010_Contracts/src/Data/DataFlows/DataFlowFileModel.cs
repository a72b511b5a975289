/*
 * In-memory view of one file seen by a data flow. It holds path, name, external attributes, parent
 * folder and job, modification time, source path, version and a deleted flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Contracts.Data.DataFlows
{
    public class DataFlowFileModel
    {
        public string Path { get; set; }

        public string Name { get; set; }

        public List<ExternalAttribute> Attributes { get; set; }

        /// <summary>
        /// A delegate that takes a FileStream and a cancellation token and returns a Task. Nothing
        /// is read or written until a caller invokes it.
        /// </summary>
        public Func<FileStream, CancellationToken, Task> GetFileStreamAsync { get; set; }

        public DataFlowFolderModel ParentFolder { get; set; }

        public DataFlowJobModel ParentJob { get; set; }

        public DateTime LastModifiedTime { get; set; }

        public string PathToSourceFile { get; set; }

        public string Version {get;set;}

        public bool Deleted {get;set;}
    }
}
