using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

/// <summary>
/// Wraps a content provider and falls back to a separate resources provider
/// when the wrapped provider has no resources of its own.
/// </summary>
/// <exclude/>
internal sealed class PdfContentProvider : IPdfContentProvider, IPdfContentResourcesProvider
{
    readonly IPdfContentProvider contentProvider;
    readonly IPdfContentResourcesProvider resourcesProvider;

    public PdfContentProvider(IPdfContentProvider contentProvider, IPdfContentResourcesProvider resourcesProvider,
        bool isEditable = false)
    {
        this.contentProvider = contentProvider;
        this.resourcesProvider = resourcesProvider;
        // The edit mode is fixed at construction and is not taken from the wrapped provider.
        this.EditMode = isEditable ? PdfContentEditMode.Edit : PdfContentEditMode.Read;
    }

    #region IPdfContentResourcesProvider

    /// <exclude />
    public PdfContentResources? Resources => contentProvider.Resources ?? resourcesProvider.Resources;

    #endregion

    #region IPdfContentProvider

    /// <exclude />
    public PdfBasicContainer? Contents
    {
        get => contentProvider.Contents;
        set => contentProvider.Contents = value;
    }

    /// <exclude />
    public bool IsSelfContained => contentProvider.IsSelfContained;

    /// <exclude />
    public bool CanBreak => contentProvider.CanBreak;

    /// <exclude />
    public bool HasInheritedResources => contentProvider.HasInheritedResources;

    /// <exclude />
    public PdfDocument Document => contentProvider.Document;

    /// <exclude />
    public PdfContentEditMode EditMode { get; }

    /// <exclude />
    public PdfPage? AsPage => contentProvider.AsPage;

    /// <exclude />
    public PdfFormContent? AsFormContent => contentProvider.AsFormContent;

    /// <exclude />
    public void SetResources(PdfContentResources value)
    {
        // Resources are always written to the wrapped provider and never to the fallback, so once
        // set they hide the fallback in Resources.
        contentProvider.SetResources(value);
    }
    #endregion
}
