/*
 * Sync rules for a file server, timed either by a UTC hour and minute or by a number of minutes.
 * KnownType lets data-contract serialization carry either subtype through a FileServerSyncRule
 * reference; JSON uses a custom converter.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data {
	[DataContract]
	[KnownType( typeof( FileServerIntervalSyncRule ) )]
	[KnownType( typeof( FileServerTimeSyncRule ) )]
	[JsonConverter( typeof( Converters.FileServerSyncRuleJsonConverter ) )]
	public class FileServerSyncRule {
		[DataMember] public int id;
		[DataMember] public int file_server_id;
		[DataMember] public bool full_sync;
		[DataMember] public string name;
		[DataMember] public SearchQuery search_query;
	}

	[DataContract]
	public class FileServerTimeSyncRule : FileServerSyncRule {
		[DataMember] public int hour_utc;
		[DataMember] public int minute_utc;
	}

	[DataContract]
	public class FileServerIntervalSyncRule : FileServerSyncRule {
		[DataMember] public int minutes;
	}
}
