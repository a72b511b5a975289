using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	/// <summary>
	/// A container class for web link details.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DataContract]
	public class WebLinkDetails
	{
		[DataMember] public string link;
		[DataMember] public string link_name;
		[DataMember] public EntityIDAndType entity;

		public WebLinkDetails(string link, string link_name, EntityIDAndType entity)
		{
			this.link = link;
			this.link_name = link_name;
			this.entity = entity;
		}

		// Needed for web services
		public WebLinkDetails()
		{
		}

		/// <summary>
		/// The download URL is the link with "/download" appended; a null link gives just
		/// "/download".
		/// </summary>
		public string DownloadLink => link + "/download";
	}
}
