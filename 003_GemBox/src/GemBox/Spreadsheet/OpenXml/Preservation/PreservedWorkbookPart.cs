/*
 * Base for workbook-level preservation state: the original content type, metadata, preserved
 * parts, image streams keyed by name, package relationships, and the names of core and app
 * built-in document properties. The lists are filled through their Add methods and read through
 * read-only or enumerable views. The image dictionary is exposed directly.
 */
namespace GemBox.Spreadsheet.OpenXml.Preservation;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using GemBox.Packaging.Preservation;
using GemBox.Spreadsheet.OpenXml.Metadata;
using GemBox.OpenXml.IO.Packaging;

internal abstract class PreservedWorkbookPart : PreservedPartBase
{
// The original workbook content type.
public string? WorkbookContentType { get; set; }

/// <summary>
/// Keys compare ignoring case, so names that differ only in letter case count as one entry.
/// </summary>
public IDictionary<string, MemoryStream> PreservedImageParts { get; private set; }

public Metadata? Metadata { get; set; }

private readonly List<PreservedPart> preservedParts = new List<PreservedPart>();
private readonly List<Relationship> packageRelationships = new List<Relationship>();

private readonly List<string> coreBuiltInDocumentProperties = new List<string>();
private readonly List<string> appBuiltInDocumentProperties = new List<string>();

public PreservedWorkbookPart()
    {
        this.PreservedImageParts = new Dictionary<string, MemoryStream>(StringComparer.OrdinalIgnoreCase);
    }

    #region Properties

    /// <summary>
    /// AsReadOnly wraps the live list, so the view shows later additions, and each read creates a
    /// new wrapper.
    /// </summary>
    public ReadOnlyCollection<PreservedPart> PreservedParts => this.preservedParts.AsReadOnly();

    public ReadOnlyCollection<string> CoreBuiltInDocumentProperties => this.coreBuiltInDocumentProperties.AsReadOnly();

    public ReadOnlyCollection<string> AppBuiltInDocumentProperties => this.appBuiltInDocumentProperties.AsReadOnly();

    #endregion

    #region Methods

    public void AddPreservedPart(PreservedPart part)
    {
        if (part == null)
            throw new ArgumentNullException(nameof(part));

        this.preservedParts.Add(part);
    }

    /// <summary>
    /// Dictionary.Add throws on a key that is already present, ignoring case, and pairs added
    /// before that key stay in the dictionary.
    /// </summary>
    public void AddPreservedImageParts(IEnumerable<KeyValuePair<string, MemoryStream>> preservedImageParts)
    {
        foreach (var pair in preservedImageParts)
            this.PreservedImageParts.Add(pair);
    }

    public void AddCoreBuiltInDocumentProperties(string builtInDocProp)
    {
        this.coreBuiltInDocumentProperties.Add(builtInDocProp);
    }

    public void AddAppBuiltInDocumentProperties(string builtInDocProp)
    {
        this.appBuiltInDocumentProperties.Add(builtInDocProp);
    }

    #region Package Relationships

    public IEnumerable<Relationship> PackageRelationships => this.packageRelationships;

    /// <summary>
    /// A null relationship is ignored. One whose Id matches an earlier entry is dropped, so the
    /// first one added wins, and each call scans the whole list.
    /// </summary>
    public void AddPackageRelationship(Relationship? relationship)
    {
        if (relationship == null)
            return;

        var existingRelationship = this.packageRelationships.Find(item => item.Id == relationship.Id);

        if (existingRelationship == null)
            this.packageRelationships.Add(relationship);
    }

    #endregion

    #endregion
}
