/// <summary>
/// Icons for annotations, grouped by name prefix into 17 sticky note, 4 file attachment, 3 sound
/// and 36 stamp kinds. Unknown is set to 0, so it is the default value of any unset field. The rest
/// take implicit values in declaration order, starting at 1: StickyNoteCheckmark is 1 and
/// StampDynamicConfidential is 60. Inserting a member in the middle therefore shifts the value of
/// every member after it.
/// </summary>
internal enum AnnotationIconKind
{
    Unknown = 0,

	StickyNoteCheckmark,
	StickyNoteInsertTextCheckmark,
	StickyNoteCircle,
	StickyNoteComment,
	StickyNoteCross,
	StickyNoteCrossHairs,
	StickyNoteHelp,
	StickyNoteInsertText,
	StickyNoteKey,
	StickyNoteNewParagraph,
	StickyNoteTextNote,
	StickyNoteParagraph,
	StickyNoteRightArrow,
	StickyNoteRightPointer,
	StickyNoteStar,
	StickyNoteUpArrow,
	StickyNoteUpLeftArrow,
	FileAttachmentGraph,
	FileAttachmentPaperclip,
	FileAttachmentAttachment,
	FileAttachmentTag,
	SoundEar,
	SoundMicrophone,
	SoundSound,
	StampApproved,
	StampExperimental,
	StampNotApproved,
	StampAsIs,
	StampExpired,
	StampNotForPublicRelease,
	StampConfidential,
	StampFinal,
	StampSold,
	StampDepartmental,
	StampForComment,
	StampTopSecret,
	StampDraft,
	StampForPublicRelease,
	StampStandardBusinessApproved,
	StampStandardBusinessNotApproved,
	StampStandardBusinessDraft,
	StampStandardBusinessFinal,
	StampStandardBusinessCompleted,
	StampStandardBusinessConfidential,
	StampStandardBusinessForPublicRelease,
	StampStandardBusinessNotForPublicRelease,
	StampStandardBusinessForComment,
	StampStandardBusinessVoid,
	StampStandardBusinessPreliminaryResults,
	StampStandardBusinessInformationOnly,
	StampSignHereWitness,
	StampSignHereInitialHere,
	StampSignHereSignHere,
	StampSignHereAccepted,
	StampSignHereRejected,
	StampDynamicRevised,
	StampDynamicReviewed,
	StampDynamicReceived,
	StampDynamicApproved,
	StampDynamicConfidential,
}
