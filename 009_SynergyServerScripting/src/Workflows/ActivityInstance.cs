/*
 * Base for workflow activities. Each activity has a GUID fixed at construction, describes itself
 * through GetGeneralInfo and GetInputs, and does its work in Perform.
 */
using Contracts.Data;
using Contracts.Databases;
using System.Collections.Generic;
using System.Reflection;
using SynergyServerScripting.Entities;

namespace SynergyServerScripting.Workflows
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public abstract class ActivityInstance
	{
		public System.Guid ID { get; private set; }
		public EntityID TransitionID { get; set; }

		/// <summary>
		/// Prefixes each log line with the activity name from GetGeneralInfo and the workflow's
		/// name.
		/// </summary>
		public virtual void Log(Workflow workflow_definition, string message, LogLevel level)
		{
			Server.LogMessage(
				string.Format("Performing workflow activity {0} in workflow {1} - {2}",
				GetGeneralInfo().activity_name,
				workflow_definition.workflow_name,
				message)
				, level);
		}

		/// <summary>
		/// Returns whether the activity succeeded and gives the reason for a failure through error.
		/// </summary>
		public abstract bool Perform(Workflow workflow_definition, Contracts.Data.IWorkflowInstanceDetails details, Dictionary<string, Contracts.Data.ScriptInput> script_inputs, Contracts.Data.EntityID performer_id, IDatabase db, out string error);

		public abstract List<ScriptInput> GetInputs();

		public abstract WorkflowActivityInfo GetGeneralInfo();

		protected ActivityInstance(System.Guid guid)
		{
			this.ID = guid;
		}
	}
}
