using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// status of a Federated Model
    /// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	[DataContract]
	public enum FederatedModelStatus
	{
		/// <summary>
		/// no files are in the model
		/// </summary>
		[EnumMember]
		None = 0,
		/// <summary>
		/// some files are in the model but not enough to be considered a federated model - for example there need to be minimum two files in a FM
		/// </summary>
		[EnumMember]
		InProgress = 1,
		/// <summary>
		/// this is a valid model . some important equality rules might not be met (tolerance, equality data etc) 
		/// </summary>
		[EnumMember]
		Federated = 2,
		/// <summary>
		/// somehow not clear which files belong to this model (used for N-CAD)
		/// </summary>
		[EnumMember]
		Awaiting = 3
	}

}
