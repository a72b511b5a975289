/*
 * Carries a list of file store descriptions, or an error level, message and code that the
 * constructors pass to the OperationResponse base.
 */
using Contracts.Data;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Responses {
	[DataContract]
	public class FileStoreInfoResponse : OperationResponse {
		/// <summary>
		/// The initializer runs for every constructor, so even an error response starts with an
		/// empty list rather than null.
		/// </summary>
		[DataMember] List<Contracts.Data.FileStoreInfo> info = new List<Contracts.Data.FileStoreInfo>();

		public FileStoreInfoResponse() : base() { }

		public FileStoreInfoResponse(string err, string err_code) : base(OperationResponseLevel.Error, err, err_code) {
		}

		public FileStoreInfoResponse(OperationResponseLevel level, string err, string err_code) : base(level, err, err_code) {
		}

		public List<FileStoreInfo> FileStores {
			// Returns the stored list itself, so callers fill the response by adding to it.
			get { return this.info; }
		}

		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public FileStoreInfoResponse(string err) : base(OperationResponseLevel.Error, err) {
		}

		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public FileStoreInfoResponse(OperationResponseLevel level, string err) : base(level, err) {
		}
	}
}
