// Small attributes, interfaces, enums and delegates that this part's files use and did not have.
using Contracts.Data;
using Contracts.Databases;

namespace Contracts.Data
{
    /// <summary>Order in which an enum value is listed, apart from its number.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SortOrderAttribute : System.Attribute
    {
        public SortOrderAttribute(int order) { Order = order; }
        public int Order { get; }
    }

    /// <summary>Marks a contract that a workflow can create, under the given name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class WorkflowCreateableAttribute : System.Attribute
    {
        public WorkflowCreateableAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>Marks a contract whose values a workflow can set, under the given name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class WorkflowSettableAttribute : System.Attribute
    {
        public WorkflowSettableAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>A class that AppDomainLoader creates in another AppDomain; ContractTest proves the proxy works.</summary>
    public interface IInterAppDomainClass
    {
        void ContractTest(EntityID id);
    }
}

namespace Contracts.ServiceContracts.DataFlows
{
    /// <summary>Common base of the data flow plug-ins (describer, ingress, egress), which run in their own AppDomain.</summary>
    public interface IDataFlow : IInterAppDomainClass
    {
    }
}

namespace Contracts.Databases
{
    /// <summary>An entity that names the entities to lock while it is worked on.</summary>
    public interface ILockable
    {
        void GetEntitiesToLock(IEntityLocks locks, IDatabase db);
    }

    /// <summary>A set of entity locks.</summary>
    public interface IEntityLocks
    {
        void Merge(IEntityLocks other);
    }

    /// <summary>Explicit inserts into an identity column while it is alive.</summary>
    public interface IDBIdentityInsert : IDisposable
    {
    }

    /// <summary>A named command parameter.</summary>
    public class DBParameter
    {
        public DBParameter() { }
        public DBParameter(string name, object value) { Name = name; Value = value; }
        public string Name { get; set; }
        public object Value { get; set; }
    }
}

namespace Contracts
{
    public enum TreeCellType { Text, Progressbar }

    /// <summary>Progress of an upload: bytes this time, bytes so far, total and speed.</summary>
    public delegate void HandleProgressChanged(object sender, int count, long bytes_read, long length, double speed);

    /// <summary>A callback run before the embedded browser loads a resource; returning false cancels the load.</summary>
    public delegate bool BrowserBeforeNav(string url);
}

namespace Contracts.Events.Files
{
    /// <summary>One file's part of a batch file operation (e.g. a rename).</summary>
    [DataContract]
    public class FileOperationEventData : EventData
    {
    }
}

namespace Contracts.Data
{
    /// <summary>The server setting that maps project records; ServerSettingsHelper imports its static members.</summary>
    [DataContract]
    public class ProjectRecordMapSetting
    {
    }
}
