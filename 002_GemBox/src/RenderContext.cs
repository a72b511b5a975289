/// <summary>
/// Groups state as plain slots: seven references to context objects, an optional index, a depth
/// counter and five flags. Each member is a get/set pair with no validation, copying or link
/// between fields, so callers that share an instance see each other's changes at once.
/// </summary>
internal sealed class RenderContext
{
    /// <summary>
    /// The seven reference slots start null and stay null until their setters run.
    /// </summary>
    private	GraphicsState2	        primaryContext;
    private	ResourceContext3	        secondaryContext;
    private	ClipContext	clipState;
    private	ParagraphKind	            resourceMap;
    private	TextWrapping2	                transformState;
    private	TextContext	                textState;
    private	PathContext	            pathState;
    /// <summary>
    /// Stays null until set, which keeps an unset index distinct from index 0.
    /// </summary>
    private	int?	optionalIndex;
    /// <summary>
    /// Starts at 0; nothing bounds it, so SetDepth also accepts negative values.
    /// </summary>
    private	int	                depth;
    /// <summary>
    /// All five flags start false and are independent of one another.
    /// </summary>
    private	bool	        isStrictMode;
    private	bool	        isSilent;
    private	bool	        isOptimized;
    private	bool	        isCached;
    private	bool	                isDirty;

    public RenderContext(){}

    public GraphicsState2 GetPrimaryContext()
    {
        return primaryContext;
    }

    public void SetPrimaryContext(GraphicsState2 var0)
    {
        primaryContext=var0;
    }

    public ResourceContext3 GetSecondaryContext()
    {
        return secondaryContext;
    }

    public void SetSecondaryContext(ResourceContext3 var0)
    {
        secondaryContext=var0;
    }

    public ClipContext GetClipState()
    {
        return clipState;
    }

    public void SetClipState(ClipContext var0)
    {
        clipState=var0;
    }

    public ParagraphKind GetResourceMap()
    {
        return resourceMap;
    }

    public void SetResourceMap(ParagraphKind var0)
    {
        resourceMap=var0;
    }

    public TextWrapping2 GetTransformState()
    {
        return transformState;
    }

    public void SetTransformState(TextWrapping2 var0)
    {
        transformState=var0;
    }

    public TextContext GetTextState()
    {
        return textState;
    }

    public void SetTextState(TextContext var0)
    {
        textState=var0;
    }

    public PathContext GetPathState()
    {
        return pathState;
    }

    public void SetPathState(PathContext var0)
    {
        pathState=var0;
    }

    public int? GetOptionalIndex()
    {
        return optionalIndex;
    }

    public void SetOptionalIndex(int? var0)
    {
        optionalIndex=var0;
    }

    public int GetDepth()
    {
        return depth;
    }

    public void SetDepth(int var0)
    {
        depth=var0;
    }

    public bool GetIsStrictMode()
    {
        return isStrictMode;
    }

    public void SetIsStrictMode(bool var0)
    {
        isStrictMode=var0;
    }

    public bool GetIsSilent()
    {
        return isSilent;
    }

    public void SetIsSilent(bool var0)
    {
        isSilent=var0;
    }

    public bool GetIsOptimized()
    {
        return isOptimized;
    }

    public void SetIsOptimized(bool var0)
    {
        isOptimized=var0;
    }

    public bool GetIsCached()
    {
        return isCached;
    }

    public void SetIsCached(bool var0)
    {
        isCached=var0;
    }

    public bool GetIsDirty()
    {
        return isDirty;
    }

    public void SetIsDirty(bool var0)
    {
        isDirty=var0;
    }
}
