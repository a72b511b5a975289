/*
 * Base for workflow conditions. Subclasses evaluate the condition in the protected Check. The
 * public Check calls it and then applies any negation, which keeps negation handling the same for
 * every condition. Subclasses can use TryResolveFromChangedAttrs to read a referenced attribute
 * from the list of changes passed in for the current entity instead of from stored data.
 */
using Contracts;
using Contracts.Data;
using Contracts.Databases;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SynergyServerScripting.Workflows
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public abstract class ConditionInstance
	{
		private Guid _guid;
		public Guid ID
		{
			get
			{
				return _guid;
			}
		}

		/// <summary>
		/// When the inner Check returns false, the evaluation itself failed, so the result is
		/// passed back without inverting passed. That keeps an error from being read as a negated
		/// result.
		/// </summary>
		public bool Check(IWorkflowDetails details, Dictionary<string, ScriptInput> script_inputs, EntityID performer_id, bool is_not, IDatabase db, out bool passed, out string error, IEnumerable<Contracts.Data.AttributeInfo> changed_attrs_on_current_entity = null)
		{
			if (!Check(details, script_inputs, performer_id, db, out passed, out error, changed_attrs_on_current_entity))
				return false;

			// Inverts only a successful evaluation: for example, passed true with is_not true
			// gives passed false, and the method still returns true.
			if (is_not)
				passed = !passed;

			return true;
		}

		protected abstract bool Check(IWorkflowDetails details, Dictionary<string, ScriptInput> script_inputs, EntityID performer_id, IDatabase db, out bool passed, out string error, IEnumerable<Contracts.Data.AttributeInfo> changed_attrs_on_current_entity = null);

		public abstract List<ScriptInput> GetInputs();

		public abstract WorkflowConditionInfo GetGeneralInfo();

		protected ConditionInstance(System.Guid guid)
		{
			this._guid = guid;
		}

		/// <summary>
		/// Checks whether an item_1 {entity.attrname}, {type_tag.attrname} or bare {attrname} references an attribute listed in changed_attrs_on_current_entity,
		/// and returns its value. The prefix may be the generic "entity", the name of details.TargetType,
		/// or "job" for projects. The type prefix is validated against details.TargetType for non-generic prefixes,
		/// so a mismatched prefix simply isn't resolved (rather than being misread as belonging to
		/// the current entity).
		/// </summary>
		protected static bool TryResolveFromChangedAttrs(IWorkflowDetails details, IEnumerable<Contracts.Data.AttributeInfo> changed_attrs_on_current_entity,
			Contracts.Data.PrimitiveScriptInput item_1_input, out object resolved)
		{
			resolved = null;

			if (changed_attrs_on_current_entity == null)
				return false;

			// Values of two characters or fewer, such as "{}", cannot hold a name. The first and
			// last characters are taken to be the braces and are stripped without being checked.
			if (item_1_input.type_value.Length <= 2)
				return false;

			// Extract inner expression from {expression} syntax: "{...}" becomes "..."
			string content = item_1_input.type_value.Substring(1, item_1_input.type_value.Length - 2);

			// Optional "{type.attrname}" prefix; the type names the entity whose attribute(s) are listed
			// in changed_attrs_on_current_entity. "entity" (or no prefix at all) is generic and always
			// resolves, as does the current entity's own type name (or "job" for projects).
			string attr_name;
			string type_prefix = null;
			// Splits at the first dot only, so "{task.a.b}" gives the prefix "task" and the name
			// "a.b".
			int dot = content.IndexOf('.');
			if (dot >= 0)
			{
				type_prefix = content.Substring(0, dot);
				attr_name = content.Substring(dot + 1);
			}
			else
			{
				attr_name = content;
			}

			// For example, with a Project target, "{job.Status}", "{entity.Status}" and "{Status}"
			// all go on to the name lookup, while "{task.Status}" returns false.
			if (type_prefix != null && !type_prefix.EqualsIgnoreCase("entity")
				&& !type_prefix.EqualsIgnoreCase(details.TargetType.ToString())
				&& !(details.TargetType == EntityType.Project && type_prefix.EqualsIgnoreCase("job")))
			{
				return false;
			}

			// Names are compared without regard to case, and only the first match counts if
			// several entries share a name.
			Contracts.Data.AttributeInfo match = changed_attrs_on_current_entity.FirstOrDefault(x => x.name.EqualsIgnoreCase(attr_name));
			// A match with no value still returns true, with resolved left null.
			if (match != null)
				resolved = match.value?.Value?.ToString();

			return match != null;
		}
	}
}
