/*
 * Is an attribute value whose JSON always carries is_auto_increment true. ShouldAutoIncrement
 * reads true until it is explicitly set.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data
{
	[DataContract]
	public class AttributeAutoIncValue : AttributeValue
	{
		bool? shouldAutoIncrement;

		[JsonProperty("is_auto_increment")]
		public bool IsAutoIncrement { get { return true; } }

		public bool ShouldAutoIncrement
		{
			get
			{
				return shouldAutoIncrement ?? true;
			}
			set
			{
				shouldAutoIncrement = value;
			}
		}

		public override AttributeValue Copy()
		{
			// Copies the nullable backing field, so a flag that was never set stays unset in the
			// copy instead of becoming an explicit true.
			return new AttributeAutoIncValue() { Value = this.Value, shouldAutoIncrement = this.shouldAutoIncrement };
		}
	}
}
