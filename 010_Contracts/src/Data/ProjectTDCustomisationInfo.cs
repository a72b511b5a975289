/*
 * Data contract holding a customisation state, two paths and an ignore-files string. It implements
 * ICloneable by building a new instance from the current four values.
 */
using System;
using Contracts.Data;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	[Obfuscation( Exclude = true, ApplyToMembers = true )]
	public class ProjectTDCustomisationInfo : ICloneable
	{
		public ProjectTDCustomisationInfo()
		{
		}

		public ProjectTDCustomisationInfo( ProjectTDCustomisationState state, string synergy_path, string local_path, string ignore_files )
		{
			State = state;
			SynergyCustomisationPath = synergy_path;
			LocalCustomisationPath = local_path;
			IgnoreFiles = ignore_files;
		}

		[DataMember]
		public ProjectTDCustomisationState State { get; set; }

		[DataMember]
		public string SynergyCustomisationPath { get; set; }

		[DataMember]
		public string LocalCustomisationPath { get; set; }

		[DataMember]
		public string IgnoreFiles { get; set; }

		/// <summary>
		/// Returns the same result as Copy, typed as object to satisfy ICloneable.
		/// </summary>
		public object Clone()
		{
			return Copy();
		}

		/// <summary>
		/// Passes the four values to the full constructor; strings are immutable, so changing a
		/// string on one copy never affects the other.
		/// </summary>
		public ProjectTDCustomisationInfo Copy()
		{
			return new ProjectTDCustomisationInfo( State, SynergyCustomisationPath, LocalCustomisationPath, IgnoreFiles );
		}
	}
}
