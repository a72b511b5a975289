/*
 * Workflow context contracts: the base interface exposes the target type, project lookup, actor,
 * property and entity expressions, variables and target path, all read through an IDatabase.
 */
using Contracts.Databases;
using Contracts.Expressions.Properties;
using System.Collections.Generic;

namespace Contracts.Data
{
    public interface IWorkflowDetails
    {
        EntityType TargetType { get; }
        EntityID GetProjectID(IDatabase db);
        void SetActor(ContactInfo actor);
        PropertyExpressionInfo GetProperty(string property, PropertyExpressionEngine expression_engine,
            IDatabase db);

        EntityPropertyExpressionInfo<T> GetEntity<T>(string property, PropertyExpressionEngine expression_engine,
            IDatabase db) where T : class, ISynergyEntity;

        Dictionary<string, object> GetVariables(IDatabase db);
        string GetTargetPath(IDatabase db);
    }

    /// <summary>
    /// Adds what a running instance needs: target and instance ids, saving, and reading or setting
    /// named properties.
    /// </summary>
    public interface IWorkflowInstanceDetails : IWorkflowDetails
    {
        EntityID TargetID { get; }
        EntityID InstanceID { get; }
        void Save(IDatabase db);
        Dictionary<string, object> GetProperties(IDatabase db);
        void SetProperty(string name, object data, IDatabase db);
    }
}
