/*
 * Keeps a stream item's raw contents and a parsed StreamProfileReader in step through three helper
 * objects created in the constructor. Setting Document runs it through the helpers, then replaces
 * the item's content type and contents with what zbf.ycw() reports. Loading from a stream creates
 * a document lazily if none exists, feeds the stream to it, and refreshes the contents the same
 * way. Reading Document first calls Initialize, which re-syncs when the item's content type no
 * longer matches the helper's.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
internal sealed partial class ProfileDocument : StreamItemBase {
    private readonly System.Guid typeId;
    private StreamProfileReader document;

    public ProfileDocument(System.Guid id) : base() {
        typeId = id;
        zbe = new had();
        zbf = new axr();
        zbg = new ddh();
    }

    /// <summary>
    /// zbg must take the document before zbf, since zbf receives zbg.ddxe; null helper content
    /// becomes an empty type and an empty, read-only MemoryStream.
    /// </summary>
    protected override StreamProfileReader Document { get { Initialize(); return document; } [param: System.Diagnostics.CodeAnalysis.DisallowNull] set { document = value; zbg.anjw(document); zbf.ydc(document, zbg.ddxe, ContentType(), true); if (document.atga().alow() == ContentTypes.jov.cbsn) { zbe.blrp(document); } SetContentType(zbf.ycw().azyv() ?? string.Empty); SetContents(new System.IO.MemoryStream(zbf.ycw().azyz() ?? System.Array.Empty<byte>(), false)); } }
    /// <summary>
    /// The type id is stored on the new document before any helper sees it, and the extra zbe step
    /// runs only for the ContentTypes.jov.cbsn id.
    /// </summary>
    private void CreateDocument(bool flag) { document = new StreamProfileReader(); document.atga().alox(typeId); zbg.anju(document); if (typeId == ContentTypes.jov.cbsn) { zbe.blrn(document); } zbf.yda(document, zbg.ddxe, ContentType(), flag); }
    /// <summary>
    /// The copy keeps the same type id but starts without a document.
    /// </summary>
    protected override StreamItemBase CreateInstance() { return new ProfileDocument(typeId); }
    /// <summary>
    /// Does nothing until a document exists and the helper has content; it re-syncs only when the
    /// content types differ.
    /// </summary>
    public override void Initialize() { ffg current = zbf.ycw(); if (document != null && current != null && ContentType() != current.azyv()) { zbf.ycz(ContentType()); zbf.ayrf(document); } }
    /// <summary>
    /// The null check runs before the base call; the document is created with flag false only when
    /// none exists yet.
    /// </summary>
    public override void __nfd90f5ffaac86376a84f418a(System.IO.MemoryStream stream, string name) { ArgumentGuard.ThrowIfNull(stream, StringTable.GetLabel(-535606754)); base.__nfd90f5ffaac86376a84f418a(stream, name); if (document == null) { CreateDocument(false); } zbf.ydd(document, stream, name); SetContents(new System.IO.MemoryStream(zbf.ycw().azyz(), false)); }
}
internal static class ResourceNameLists {
    public readonly static System.Collections.Generic.IEnumerable<string> PrimaryNames = new string[] { StringTable.GetLabel(-535591608), StringTable.GetLabel(-535591560) };
    public readonly static System.Collections.Generic.IEnumerable<string> SecondaryNames = new string[] { StringTable.GetLabel(-535591582), StringTable.GetLabel(-535591781), StringTable.GetLabel(-535591787) };
}
