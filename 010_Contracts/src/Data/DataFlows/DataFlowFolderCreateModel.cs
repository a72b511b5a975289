/*
 * Input for creating a named folder with initial attributes under a parent folder and a parent
 * job.
 */
using System.Collections.Generic;

namespace Contracts.Data.DataFlows
{
    public class DataFlowFolderCreateModel
    {
        public string FolderName { get; set; }

        public List<AttributeInfo> Attributes { get; set; }

        public EntityID ParentFolderId { get; set; }

        public EntityID ParentJobId { get; set; }
    }
}
