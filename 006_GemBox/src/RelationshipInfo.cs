/// <summary>
/// Immutable record of one relationship: an IDigestSigner part, the relationship type, target,
/// target mode, id and content type, all set by the constructor and read back through getters.
/// Nothing is checked, so any argument, including null, is stored as given.
/// </summary>
internal sealed class RelationshipInfo {
    private readonly IDigestSigner part;
    private readonly string relationshipType;
    private readonly string target;
    private readonly string targetMode;
    private readonly string id;
    private readonly string contentType;

    public RelationshipInfo(IDigestSigner part, string relationshipType, string target, string targetMode, string id, string contentType) {
        this.part = part;
        this.relationshipType = relationshipType;
        this.target = target;
        this.targetMode = targetMode;
        this.id = id;
        this.contentType = contentType;
    }

    public IDigestSigner GetPart() {
        return part;
    }

    public string GetRelationshipType() {
        return relationshipType;
    }

    public string GetTarget() {
        return target;
    }

    public string GetTargetMode() {
        return targetMode;
    }

    public string GetId() {
        return id;
    }

    public string GetContentType() {
        return contentType;
    }
}
