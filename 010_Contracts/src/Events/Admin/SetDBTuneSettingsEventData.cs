/*
 * Holds DBTune settings: whether tuning is scheduled, a weekly time as a TimeSpan, whether to
 * clear the query cache, and the tune method.
 */
using Contracts.Data;
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class SetDBTuneSettingsEventData : EventData
	{
		[DataMember]
		public bool is_scheduled;

		[DataMember]
		public TimeSpan scheduled_week_time;

		[DataMember]
		public bool clear_query_cache;

		[DataMember]
		public DBTuneMethod tune_method;
	}
}
