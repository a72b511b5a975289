/*
 * Maps built-in document properties to their XML element names. The lookup table holds core
 * entries under "dc", "cp" or "dcterms" prefixes and app entries with no prefix. Each lookup is a
 * linear scan that returns the first matching entry or null. Readers can search by element name
 * and optionally prefix, and writers can search by the property enum.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Spreadsheet.OpenXml.Properties
{
	internal sealed class BuiltInPropertyData
	{
		public string LocalName { get; private set; }

		public string NamespacePrefix { get; private set; }

		public bool IsCore { get; private set; }

		public BuiltInDocumentProperties Property { get; private set; }

		public bool IsDateValue { get; private set; }

		/// <summary>
		/// The isDateValue argument defaults to false, so only entries that pass it explicitly are
		/// treated as dates.
		/// </summary>
		public BuiltInPropertyData(string localName, string namespacePrefix, bool isCore, BuiltInDocumentProperties property, bool isDateValue = false)
		{
			this.LocalName = localName;
			this.NamespacePrefix = namespacePrefix;
			this.IsCore = isCore;
			this.Property = property;
			this.IsDateValue = isDateValue;
		}

		/// <summary>
		/// Builds the qualified name when there is a prefix, for example "dc" plus "title" gives
		/// "dc:title". With the empty prefix, "Company" stays bare.
		/// </summary>
		public string PrefixedName
		{
			get
			{
				if (!string.IsNullOrEmpty(this.NamespacePrefix))
					return this.NamespacePrefix + ':' + this.LocalName;

				return this.LocalName;
			}
		}
	}

	internal static class BuiltInPropertyDataSet
	{
		/// <summary>
		/// The namespaceURI argument is compared with the stored prefix string, such as "dc", not
		/// with a namespace URI.
		/// </summary>
		public static BuiltInPropertyData GetBuiltInPropertyData(string localName, string namespaceURI, bool isCore)
		{
			foreach (var item in dataSet)
				if (item.LocalName.Equals(localName)
					&& item.NamespacePrefix.Equals(namespaceURI)
					&& item.IsCore.Equals(isCore))
					return item;

			return null;
		}

		/// <summary>
		/// Ignores the prefix. Local names are unique in the table, so at most one entry matches a
		/// given name and isCore.
		/// </summary>
		public static BuiltInPropertyData GetBuiltInPropertyData(string localName, bool isCore)
		{
			foreach (var item in dataSet)
				if (item.LocalName.Equals(localName)
					&& item.IsCore.Equals(isCore))
					return item;

			return null;
		}

		/// <summary>
		/// Each enum value appears at most once in the table, so this is the reverse of the name
		/// lookups.
		/// </summary>
		public static BuiltInPropertyData GetBuiltInPropertyData(BuiltInDocumentProperties property)
		{
			foreach (var item in dataSet)
				if (item.Property.Equals(property))
					return item;

			return null;
		}

		/// <summary>
		/// Only "created" and "modified" are flagged as dates. "lastPrinted" is left with the
		/// default false.
		/// </summary>
		private static readonly IList<BuiltInPropertyData> dataSet = new BuiltInPropertyData[] {
			new BuiltInPropertyData ("title", "dc", true, BuiltInDocumentProperties.Title),
			new BuiltInPropertyData ("creator", "dc", true, BuiltInDocumentProperties.Author),
			new BuiltInPropertyData ("subject", "dc", true, BuiltInDocumentProperties.Subject),
			new BuiltInPropertyData ("description", "dc", true, BuiltInDocumentProperties.Comments),
			new BuiltInPropertyData ("category", "cp", true, BuiltInDocumentProperties.Category),
			new BuiltInPropertyData ("contentStatus", "cp", true, BuiltInDocumentProperties.Status),
			new BuiltInPropertyData ("keywords", "cp", true, BuiltInDocumentProperties.Keywords),
			new BuiltInPropertyData ("lastModifiedBy", "cp", true, BuiltInDocumentProperties.LastSavedBy),

			new BuiltInPropertyData ("Manager", "", false, BuiltInDocumentProperties.Manager),
			new BuiltInPropertyData ("Company", "", false, BuiltInDocumentProperties.Company),
			new BuiltInPropertyData ("HyperlinkBase", "", false, BuiltInDocumentProperties.HyperlinkBase),
			new BuiltInPropertyData ("Application", "", false, BuiltInDocumentProperties.Application),

			new BuiltInPropertyData ("lastPrinted", "cp", true, BuiltInDocumentProperties.DateLastPrinted),
			new BuiltInPropertyData ("created", "dcterms", true, BuiltInDocumentProperties.DateContentCreated, isDateValue: true),
			new BuiltInPropertyData ("modified", "dcterms", true, BuiltInDocumentProperties.DateLastSaved, isDateValue: true),
		};
	}
}
