/*
 * Input for checking changed files into a folder, with a description, a keep-checked-out flag and
 * a transfer mode.
 */
using System.Collections.Generic;
using Contracts.Events.Files;

namespace Contracts.Data.DataFlows
{
    public class DataFlowFolderCheckInModel
    {
        public EntityID FolderId { get; set; }

        /// <summary>
        /// Starts empty, so changes can be added without a null check.
        /// </summary>
        public List<ChangeData> ChangeFileData { get; set; } = new List<ChangeData>();

        public string Description { get; set; }

        public bool KeepCheckOut { get; set; }

        public DataTransferMode Mode { get; set; }
    }
}
