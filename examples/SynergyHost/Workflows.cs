using System;
using System.Collections.Generic;
using Contracts.Data;
using Contracts.Databases;
using Contracts.Expressions.Properties;
using SynergyServerScripting.Workflows;

namespace SynergyHost
{
    /// <summary>A workflow condition that passes when an attribute of the job was just changed to a value.</summary>
    public class AttributeChangedToCondition : ConditionInstance
    {
        public AttributeChangedToCondition() : base(new Guid("6c8e0a2c-4e6a-4c8e-a0c2-4e6a8c0e2a81")) { }

        protected override bool Check(IWorkflowDetails details, Dictionary<string, ScriptInput> script_inputs, EntityID performer_id, IDatabase db,
            out bool passed, out string error, IEnumerable<AttributeInfo> changed_attrs_on_current_entity = null)
        {
            object value;
            error = null;
            passed = TryResolveFromChangedAttrs(details, changed_attrs_on_current_entity, (PrimitiveScriptInput)script_inputs["item_1"], out value)
                && string.Equals((string)value, ((PrimitiveScriptInput)script_inputs["item_2"]).type_value, StringComparison.OrdinalIgnoreCase);
            return true;
        }

        public override List<ScriptInput> GetInputs()
        {
            return new List<ScriptInput>
            {
                new PrimitiveScriptInput("item_1", "Attribute, as {job.name}", false, PrimitiveScriptInputType.String),
                new PrimitiveScriptInput("item_2", "Value", false, PrimitiveScriptInputType.String)
            };
        }

        public override WorkflowConditionInfo GetGeneralInfo()
        {
            return new WorkflowConditionInfo();
        }
    }

    /// <summary>What the server's workflow engine knows of the entity a workflow runs on; the host knows only its type.</summary>
    public class TargetOnly : IWorkflowDetails
    {
        public TargetOnly(EntityType type) { TargetType = type; }

        public EntityType TargetType { get; private set; }
        public EntityID GetProjectID(IDatabase db) { throw new NotSupportedException(); }
        public void SetActor(ContactInfo actor) { throw new NotSupportedException(); }
        public PropertyExpressionInfo GetProperty(string property, PropertyExpressionEngine expression_engine, IDatabase db) { throw new NotSupportedException(); }
        public EntityPropertyExpressionInfo<T> GetEntity<T>(string property, PropertyExpressionEngine expression_engine, IDatabase db) where T : class, ISynergyEntity { throw new NotSupportedException(); }
        public Dictionary<string, object> GetVariables(IDatabase db) { throw new NotSupportedException(); }
        public string GetTargetPath(IDatabase db) { throw new NotSupportedException(); }
    }
}
