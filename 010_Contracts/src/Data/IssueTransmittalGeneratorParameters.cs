using Contracts.Databases;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Contracts.Data {
	/// <summary>
	/// Provides the params for IssueTransmittalGenerator GenerateTransmittal function to generate transmittal
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class IssueTransmittalGeneratorParameters {
		/// <summary>
		/// The IssuedFileSet for which the transmittal is being generated
		/// </summary>
		public IssuedFileSet IssuedFileSet { get; set; }
		/// <summary>
		/// Details of IssuedFileSet being issued required for transmittal generation
		/// </summary>
		public IssuedFileSetIssueDetails IssueDetails { get; set; }
		/// <summary>
		/// The local path where transmittal is to be generated in the local path
		/// </summary>
		public string FolderPath { get; set; }
		/// <summary>
		/// The function to generate the transmittal name
		/// </summary>
		public Func<string, IssuedFileSetIssueDetails, IssuedFileSet, IDatabase, Dictionary<string, object>, string> GetTransmittalNameFunc { get; set; }
		/// <summary>
		/// A list of all referenced FileInfos of the files in IssuedFileSet
		/// </summary>
		public List<FileInfo> ReferencedFiles { get; set; }
		/// <summary>
		/// Indicates if ReferencedFiles are set, if they are not set referenced files will be retrieved directly in the database
		/// </summary>
		public bool AreReferencedFilesSet { get; set; }
		/// <summary>
		/// False = Base names of IssuedFiles and ManagedFiles will be used as the name of file in the transmittal
		/// True = Issued file base name and Managed file path will be used as the name of file in the transmittal
		/// </summary>
		public bool UseOriginalFileNames { get; set; }
	}
}
