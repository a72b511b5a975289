using Newtonsoft.Json;
using System;
using System.Reflection;

namespace Contracts.Data
{
	/// <summary>
	/// The base container class for performing certain server control actions
	/// </summary>
	[Serializable]
	[Obfuscation(Exclude = true)]
	[JsonConverter(typeof(Converters.ServerControlMessageJsonConverter))]
	public class ServerControlMessage
    {
        /// <summary>
        /// The action to be performed.
        /// </summary>
		[JsonProperty]
		public ServerControlAction ServerAction { get; set; }

		public ServerControlMessage() { }

        /// <summary>
        /// Subclasses pass their own action through here, so ServerAction matches the message type.
        /// </summary>
        public ServerControlMessage(ServerControlAction action)
        {
            ServerAction = action;
		}
	}

	/// <summary>
	/// A container class for information required to perform <c>ServerControlAction.AutoTune</c>
	/// </summary>
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class ServerControlAutoTuneMessage : ServerControlMessage
    {
        /// <summary>
        /// Indicates if the Query cache should be cleared.
        /// </summary>
		[JsonProperty]
		public bool ClearQueryCache { get; set; }
        /// <summary>
        /// The type of database tuning to be performed.
        /// </summary>
		[JsonProperty]
		public DBTuneMethod TuneMethod { get; set; }

		/// <summary>
		/// Used for deserialisation; ServerAction stays at its default until it is set.
		/// </summary>
		public ServerControlAutoTuneMessage() : base() { }

        /// <summary>
        /// Always sets the action to AutoTune.
        /// </summary>
        public ServerControlAutoTuneMessage(DBTuneMethod tune_method, bool clear_query_cache) :
            base(ServerControlAction.AutoTune)
        {
            ClearQueryCache = clear_query_cache;
            TuneMethod = tune_method;
        }
    }
}
