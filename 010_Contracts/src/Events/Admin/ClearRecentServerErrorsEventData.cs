/*
 * Carries no data of its own; the type of the event alone asks for recent server errors to be
 * cleared.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class ClearRecentServerErrorsEventData : EventData
	{
	}
}
