/*
 * Adds nothing to TDProjectEventData; only its distinct type sets it apart.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.TDProjects
{
	[DataContract]
	public class ServerOnlyTDProjectEventData : TDProjectEventData
	{
	}
}
