/*
 * Serializable project naming rule built from a list of components. Each component has a type, a
 * rule definition, an optional attribute and a fixed text part.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class ProjectNamingRule
    {
        public ProjectNamingRule() { }

		[DataMember]
        public EntityID ID;

		[DataMember]
		public string rule = "";

		[DataMember]
        public EntityID created_by_id;

		[DataMember]
        public DateTime created_date = DateTime.MinValue;

		/// <summary>
		/// The constructor leaves this null, so callers must create the list before adding
		/// components.
		/// </summary>
		[DataMember]
		public List<ProjectNamingRuleComponent> components;
	}

	[DataContract]
	public class ProjectNamingRuleComponent
	{
		public ProjectNamingRuleComponent() { }

		[DataMember]
		public ProjectNamingRuleComponentType type;

		[DataMember]
		public string rule_def = "";

		[DataMember]
		public AttributeInfo attribute;

		[DataMember]
		public string fixed_component;
	}
}
