/*
 * Maps a Uri plus ExternalContentKind to an IAttachmentData, and takes an IAttachmentData in a
 * second member.
 */
#nullable disable

using System;

interface IResourceResolver
{
	IAttachmentData __nfb24860f28eff313d6f53cc9(Uri p0, ExternalContentKind p1);

	void __nf985ccbe437855fbac41d54c(IAttachmentData p0);
}
