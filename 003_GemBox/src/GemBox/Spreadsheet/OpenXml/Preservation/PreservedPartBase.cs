/*
 * Gives preserved parts a relationship list that grows only through AddRelationship, which ignores
 * null and any relationship whose Id is already present.
 */
using System;
using System.Collections.Generic;

using GemBox.OpenXml.IO.Packaging;

namespace GemBox.Spreadsheet.OpenXml.Preservation
{
	internal abstract class PreservedPartBase
	{
		private readonly List<Relationship> relationships = new List<Relationship>();

		public IEnumerable<Relationship> Relationships
		{
			get { return this.relationships; }
		}

		public Boolean HasRelationships
		{
			get { return this.relationships.Count > 0; }
		}

		public void AddRelationship(Relationship relationship)
		{
			if (relationship == null)
				return;

			// The duplicate check is a linear scan on Id, so the first relationship added with a
			// given Id is the one kept.
			if (this.relationships.Find((item) => item.Id == relationship.Id) == null)
				this.relationships.Add(relationship);
		}
	}
}
