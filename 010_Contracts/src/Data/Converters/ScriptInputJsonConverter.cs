/*
 * Supplies GetInstance for the shared converter base, turning a stored type name into a new, empty
 * ScriptInput subclass that the base then fills with Populate.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class ScriptInputJsonConverter : JsonConverterBase<ScriptInput>
	{
		#region JsonConverter
		/// <summary>
		/// Names are matched exactly and case-sensitively. There is no ScriptInput case, so a
		/// document without a type name read as ScriptInput itself throws, while one read as a
		/// concrete subclass uses that subclass's name.
		/// </summary>
		protected override ScriptInput GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "PrimitiveScriptInput":
					return new PrimitiveScriptInput();
				case "EntityScriptInput":
					return new EntityScriptInput();
				case "QueryScriptInput":
					return new QueryScriptInput();
				case "ContactScriptInput":
					return new ContactScriptInput();
				case "ContactsScriptInput":
					return new ContactsScriptInput();
				case "ListScriptInput":
					return new ListScriptInput();
				case "EmailTemplateScriptInput":
					return new EmailTemplateScriptInput();
				case "AttributesScriptInput":
					return new AttributesScriptInput();
				case "AttributeListScriptInput":
					return new AttributeListScriptInput();
				case "EnumScriptInput":
					return new EnumScriptInput();
				case "DashboardScriptInput":
					return new DashboardScriptInput();
				case "WorkflowScriptInput":
					return new WorkflowScriptInput();
				case "CompanyScriptInput":
					return new CompanyScriptInput();
				case "JobScriptInput":
					return new JobScriptInput();
				case "FileConverterScriptInput":
					return new FileConverterScriptInput();
				case "FileStoreScriptInput":
					return new FileStoreScriptInput();
				case "PathScriptInput":
					return new PathScriptInput();
				// Adding a ScriptInput subclass requires a case here, or its JSON cannot be read
				// back.
				default:
					throw new JsonSerializationException("Unknown ScriptInput type '" + type_name + "'");
				}
		}
		#endregion
	}
}
