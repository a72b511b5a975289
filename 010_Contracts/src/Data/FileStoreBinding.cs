/*
 * Rules that bind to sets of file store IDs, grouped into ordered rule sets. Each rule kind copies
 * the shared fields through CopyTo and adds its own pattern. A rule set clones itself by cloning
 * every rule, so a copy can be edited without touching the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data {
	[DataContract]
	public class FileStoreBindingCatchAllRule : FileStoreBindingRule {
		public override FileStoreBindingRule Clone() {
			var new_rule = new FileStoreBindingCatchAllRule();
			this.CopyTo(new_rule);
			// Forces the catch-all copy to sort last in GetOrderedRules, whatever order the source
			// rule had.
			new_rule.rule_order = int.MaxValue;

			return new_rule;
		}
	}

	[DataContract]
	[KnownType( typeof( FileStoreBindingCatchAllRule ) )]
	[KnownType( typeof( FileStoreBindingFileNameRule ) )]
	[KnownType( typeof( FileStoreBindingFolderNameRule ) )]
	[JsonConverter( typeof( Converters.FileStoreBindingRuleJsonConverter ) )]
	public abstract class FileStoreBindingRule {
		[DataMember] public int id;
		[DataMember] public EntityID created_by_id;
		[DataMember] public DateTime create_time;
		[DataMember] public string rule_name;
		[DataMember] public int rule_set_id;
		[DataMember] public int rule_order;
		[DataMember] public FileStoreBindingRuleType rule_type;
		[DataMember] public HashSet<Int64> file_stores;

		public abstract FileStoreBindingRule Clone();

		protected void CopyTo( FileStoreBindingRule rule ) {
			rule.id = this.id;
			rule.created_by_id = this.created_by_id;
			rule.create_time = this.create_time;
			// A fresh HashSet keeps the copy's stores separate from the source; a null file_stores
			// makes the HashSet constructor throw.
			rule.file_stores = new HashSet<Int64>( this.file_stores );
			rule.id = id;
			rule.rule_name = rule_name;
			rule.rule_order = rule_order;
			rule.rule_set_id = rule_set_id;
			rule.rule_type = rule_type;
		}
	}

	[DataContract]
	public class FileStoreBindingFileNameRule : FileStoreBindingRule {
		[DataMember] public string pattern;

		public override FileStoreBindingRule Clone() {
			var new_rule = new FileStoreBindingFileNameRule { pattern = this.pattern };
			this.CopyTo( new_rule );

			return new_rule;
		}
	}

	[DataContract]
	public class FileStoreBindingFolderNameRule : FileStoreBindingRule {
		[DataMember] public string pattern;

		public override FileStoreBindingRule Clone() {
			var new_rule = new FileStoreBindingFolderNameRule() { pattern = this.pattern };
			this.CopyTo( new_rule );

			return new_rule;
		}
	}

	[DataContract]
	public class FileStoreRuleSet {
		[DataMember] public int id = -1;
		[DataMember] public String name;
		[DataMember] public EntityID created_by_id;
		[DataMember] public DateTime created_date;
		[DataMember] public List<FileStoreBindingRule> rules;

		public IOrderedEnumerable<FileStoreBindingRule> GetOrderedRules() {
			// Returns null when rules is null. OrderBy is stable, so rules with equal rule_order
			// keep their list order.
			return this.rules?.OrderBy( r => r.rule_order );
		}

		/// <summary>
		/// Each rule is cloned through its own Clone, so a catch-all rule in the copy gets
		/// rule_order int.MaxValue. A null rule list stays null.
		/// </summary>
		public FileStoreRuleSet Clone() {
			return new FileStoreRuleSet {
				id              = this.id,
				name            = this.name,
				created_by_id   = this.created_by_id,
				created_date    = this.created_date,
				rules           = this.rules?.Select( x => x.Clone() ).ToList()
			};
		}

		public override string ToString() {
			return name;
		}
	}
}
