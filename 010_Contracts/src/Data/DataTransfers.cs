// Transfer, batch and query DTOs written from their callers (converters, events, services of this part).
namespace Contracts.Data
{
    [DataContract]
    [Serializable]
    public class TransferData
    {
    }
    [DataContract]
    [Serializable]
    public class ZippedTransferData : TransferData
    {
    }
    [DataContract]
    [Serializable]
    public class FolderTransferData : TransferData
    {
    }
    [DataContract]
    [Serializable]
    public class FileTransferData : TransferData
    {
    }
    [DataContract]
    [Serializable]
    public class FileChangeTransferData : TransferData
    {
    }
    [DataContract]
    [Serializable]
    public class TemporaryFileTransferData : TransferData
    {
    }
    [DataContract]
    [Serializable]
    public class TemporaryWebZipFileTransferData : TransferData
    {
    }
    [DataContract]
    [Serializable]
    public class VersionedFileTransferData : TransferData
    {
    }
    [DataContract]
    [Serializable]
    public class FilePreviewTransferData : TransferData
    {
    }
    [DataContract]
    [Serializable]
    public class ClientBatchRequest
    {
    }
    [DataContract]
    [Serializable]
    public class FinishClientBatchRequest : ClientBatchRequest
    {
    }
    [DataContract]
    [Serializable]
    public class FolderClientBatchRequest : ClientBatchRequest
    {
    }
    [DataContract]
    [Serializable]
    public class ProjectClientBatchRequest : ClientBatchRequest
    {
    }
    [DataContract]
    [Serializable]
    public class EndProjectBatchRequest : ClientBatchRequest
    {
    }
    [DataContract]
    [Serializable]
    public class EndFolderBatchRequest : ClientBatchRequest
    {
    }
    [DataContract]
    [Serializable]
    public class FileClientBatchRequest : ClientBatchRequest
    {
    }
    [DataContract]
    [Serializable]
    public class TDProjectBatchRequest : ClientBatchRequest
    {
    }
    [DataContract]
    [Serializable]
    public class EndTDProjectBatchRequest : ClientBatchRequest
    {
    }
    [DataContract]
    [Serializable]
    public class BatchPosition
    {
    }
    [DataContract]
    [Serializable]
    public class SearchQuery
    {
        [DataMember] public Dictionary<AttributeSearchContext, DomainValueCollection> domain_specific_values;
    }
    [DataContract]
    [Serializable]
    public class DomainValueCollection : Dictionary<string, SearchQueryValue>
    {
    }
    [DataContract]
    [Serializable]
    public class SearchQueryValue
    {
        [DataMember] public QueryValue query_value;
    }
    [DataContract]
    [Serializable]
    public class QueryValue
    {
        [DataMember] public object Value;
    }
    [DataContract]
    [Serializable]
    public class PrimitiveQueryValue : QueryValue
    {
    }
    [DataContract]
    [Serializable]
    public class ProjectQueryValue : QueryValue
    {
    }
    [DataContract]
    [Serializable]
    public class ContactQueryValue : QueryValue
    {
    }
    [DataContract]
    [Serializable]
    public class WorkflowAssigneeQueryValue : QueryValue
    {
    }
    [DataContract]
    [Serializable]
    public class GroupQueryValue : QueryValue
    {
    }
    [DataContract]
    [Serializable]
    public class RoleQueryValue : QueryValue
    {
    }
    [DataContract]
    [Serializable]
    public class WorkflowQueryValue : QueryValue
    {
    }
    [DataContract]
    [Serializable]
    public class DateRangeQueryValue : QueryValue
    {
    }
}
