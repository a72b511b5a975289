using System;
using Contracts.Data.DataFlows;

namespace Contracts.Constants
{
    /// <summary>
    /// Status is checked every INTERVAL second and execution defaults to every 60 seconds, so one
    /// run comes every 60 checks. CANCEL_WAIT_TIME is one minute.
    /// </summary>
    public static class DataFlowConstants
    {
        public const string FOLDER_NAME = "DataFlows";

        public const string TASK_STAGING_FOLDER = "TaskStaging";

        /// <summary>
        /// Value for how often CheckStatus event in DataFlow is Fired (in seconds)
        /// </summary>
        public const int INTERVAL = 1;

        /// <summary>
        /// Default value for how ofter Executed is fired in Data flows (in seconds)
        /// </summary>
        public const int DEFAULT_FREQUENCY = 60;

        /// <summary>
        /// Default value for data flow ErrorBehaviour
        /// </summary>
        public const DataFlowErrorBehaviour DEFAULT_ERROR_BEHAVIOUR = DataFlowErrorBehaviour.StopOnError;

        public const string ENTITY_INPUT_TAG_ROOT = "Entity";

        public const string FOLDER_INPUT_TAG_ROOT = "Folder";

        public const string JOB_INPUT_TAG_ROOT = "Job";

        public const string USER_INPUT_TAG_ROOT = "User";

        public const string CONTACT_INPUT_TAG_ROOT = "Contact";

        public const string FILE_INPUT_TAG_ROOT = "File";

        /// <summary>
        /// 81920 bytes is 80 × 1024, the default Stream.CopyTo buffer size, and stays below the
        /// 85000-byte large object heap threshold.
        /// </summary>
        public const int BUFFER_SIZE = 81920;

        /// <summary>
        /// RUN and ABORT are command words and must match exactly on both sides.
        /// </summary>
        public const string RUN = "Run";

        public const string ABORT = "Abort";

        /// <summary>
        /// Option labels for input parameters
        /// </summary>
        public const string INCLUDE_DELETED_FILES_FOR_EGRESS = "Include Deleted files for egress";

        public const string LICENSE_PREFIX = "Data Flow";

        public static readonly TimeSpan CANCEL_WAIT_TIME = TimeSpan.FromMinutes(1);
    }
}
