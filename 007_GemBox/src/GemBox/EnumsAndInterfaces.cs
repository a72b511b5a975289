/*
 * Declares the internal interfaces, delegates and enumerations that the rest of the library
 * programs against, followed by the public enumerations of the email, calendar, Exchange, Graph,
 * IMAP, POP, MIME, MSG property, security and SMTP namespaces. No member here holds state or
 * logic: each interface is a contract and each enum fixes numeric codes. Several interfaces build
 * on one another. The sequence iterator, disposer and typed enumerator combine into an enumerator
 * pattern, the buffer owner and slot nest, and the value holder, list, listener and copier share
 * the Freezable constraint. Many enums rely on implicit numbering, so inserting or reordering
 * members shifts every later value.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Xml;

/// <summary>
/// Pairs a loaded flag, a source Uri and the raw bytes; IResourceLoader.Load returns one of these
/// and Store accepts one back.
/// </summary>
internal interface IEmbeddedResource
{
	bool GetIsLoaded();

	void SetIsLoaded(bool isLoaded);

	Uri GetLocation();

	void SetLocation(Uri location);

	byte[] GetData();

	void SetData(byte[] data);
}
internal interface ICertificateSource
{
	object GetCertificate();

	object GetPrivateKey();

	X509KeyStorageFlags GetKeyStorageFlags();

	bool SupportsSigning();

	bool IsExportable();

	bool IsEnabled();

	bool IsValid();

	bool IsTrusted();

	byte[] Encrypt(byte[] P_0, string P_1, object P_2);

	bool Verify(byte[] P_0, byte[] P_1, string P_2, object P_3);
}
internal enum DsaEncodingKind
{
	Plain,
	Standard
}
internal enum TransferDirection
{
	In,
	Out
}
internal enum PropertyKind
{
	Tagged,
	Named,
	StringNamed
}
/// <summary>
/// Redeclares Equals and GetHashCode, which every object already has, so implementers satisfy them
/// through their own overrides; Clone returns object, while ValueCopier&lt;T&gt; gives a typed
/// copy.
/// </summary>
internal interface Freezable
{
	bool IsFrozen();

	void Unfreeze(object P_0);

	object Clone();

	bool Equals(object obj);

	int GetHashCode();
}
internal interface TimeStampRequestSource
{
	byte[] Transform(byte[] data);
}
internal enum ResponseStatus
{
	Unknown,
	Ok,
	Continue,
	Error
}
internal enum CharacterClass
{
	Ascii,
	Latin,
	Default,
	Custom
}
/// <summary>
/// ReadContinuation returns text, and ReadStep returns an IScanStep that can report whether it is a
/// continuation.
/// </summary>
internal interface IImapSession
{
	string GetHost();

	string GetServiceName();

	void SendText(string text);

	string ReadContinuation();

	IScanStep ReadStep();
}
/// <summary>
/// Extends ValueHolder&lt;T&gt;, so it carries a current value as well as the node sequence;
/// GetParent returns the ChangeListener&lt;T&gt; whose Fixate takes a ValueHolder&lt;T&gt;, which
/// this list itself is. Select reads a TValue through a function of a node, and the generic Update
/// passes a TValue to an action over a node.
/// </summary>
internal interface FreezableList<T> : ValueHolder<T> where T : Freezable
{
	IEnumerable<T> GetNodes();

	bool UseFirstValueForParameter();

	ChangeListener<T> GetParent();

	void Update(T P_0);

	TValue Select<TValue>(Func<T, TValue> P_0);

	void Update<TValue>(Action<T, TValue> P_0, TValue P_1);
}
internal interface IScanStep
{
	bool IsContinuation();
}
internal enum ConversionMode
{
	TopLevel,
	EmbeddedMessage,
	RecipientOrAttachment
}
/// <summary>
/// Exposes the ArrayPool its buffer came from together with the current segment; CreateWriter hands
/// out an IBufferSlot&lt;T&gt;, which is itself an owner and IDisposable, so slots can nest.
/// </summary>
internal interface IBufferOwner<T> : IDisposable
{
	ArrayPool<T> GetPool();

	ArraySegment<T> Segment
	{
		get;
	}

	IBufferSlot<T> CreateWriter(int? P_0);
}
internal enum RtfTokenType
{
	None,
	ControlWord,
	ControlSymbol,
	IgnorableDestination,
	Text,
	Eof,
	GroupStart,
	GroupEnd,
	Separator
}
/// <summary>
/// Adds a typed GetCurrent next to the object-returning one inherited from ISequenceIterator; the
/// SpecialName attribute marks the method as having a special name in metadata.
/// </summary>
internal interface ITypedEnumerator<T> : ISequenceIterator, ISequenceDisposer
{
	[SpecialName]
	T GetCurrent();
}
/// <summary>
/// ByReferenceOnly is pinned to 4, so the following members become EmbeddedMessage = 5, Storage = 6
/// and ByWebReference = 7, and no member has the value 3.
/// </summary>
internal enum AttachmentMethodType
{
	None,
	ByValue,
	ByReference,
	ByReferenceOnly = 4,
	EmbeddedMessage,
	Storage,
	ByWebReference
}
/// <summary>
/// TryFormat has the same shape as System.ISpanFormattable.TryFormat: it writes into a caller span
/// and returns the count through charsWritten instead of allocating a string.
/// </summary>
internal interface ISpanFormatter : IFormattable
{
	bool TryFormat(Span<char> destination, out int charsWritten, ReadOnlySpan<char> format, IFormatProvider provider);
}
/// <summary>
/// Members are bit flags: PublicConstructors = 3 includes the bit of PublicParameterlessConstructor
/// (1), and All = -1 sets every bit, so any combination is contained in All.
/// </summary>
internal enum ReflectionMemberKind
{
	None,
	PublicParameterlessConstructor,
	PublicConstructors = 3,
	NonPublicConstructors,
	PublicMethods = 8,
	NonPublicMethods = 0x10,
	PublicFields = 0x20,
	NonPublicFields = 0x40,
	PublicNestedTypes = 0x80,
	NonPublicNestedTypes = 0x100,
	PublicProperties = 0x200,
	NonPublicProperties = 0x400,
	PublicEvents = 0x800,
	NonPublicEvents = 0x1000,
	Interfaces = 0x2000,
	All = -1
}
/// <summary>
/// CreatedAndApproved = 3 equals Created (1) OR Approved (2).
/// </summary>
internal enum ProtectionLevel
{
	None,
	Created,
	Approved,
	CreatedAndApproved
}
/// <summary>
/// Items form a doubly linked chain through the previous and next references.
/// </summary>
internal interface HeaderItem
{
	int GetLength();

	HeaderItem GetPrevious();

	void SetPrevious(HeaderItem previous);

	HeaderItem GetNext();

	void SetNext(HeaderItem next);
}
/// <summary>
/// Values are the DNS TYPE codes. Implicit numbering runs from A = 1 through AFSDB = 18, then
/// explicit values resume at SIG = 24, KEY = 25 and so on up to ANY = 255, so the gaps must stay as
/// written.
/// </summary>
internal enum DnsRecordType
{
	A = 1,
	NS,
	MD,
	MF,
	CNAME,
	SOA,
	MB,
	MG,
	MR,
	NULL,
	WKS,
	PTR,
	HINFO,
	MINFO,
	MX,
	TXT,
	RP,
	AFSDB,
	SIG = 24,
	KEY,
	AAAA = 28,
	SRV = 33,
	A6 = 38,
	AXFR = 252,
	MAILB,
	MAILA,
	ANY = 0xFF
}
internal interface IFlushable
{
	void Flush();
}
internal delegate byte[] ContentDelegate(MimePartBase part);
internal enum AddressKind
{
	Address,
	MailboxList,
	AddressList
}
internal interface LineWriterBase : IDisposable
{
	Stream GetBaseStream();

	long GetPosition();

	void SetPosition(long position);

	int GetLength();

	int GetColumn();

	byte GetLastByte();

	void WriteByte(byte value);
}
internal interface IResourceLoader
{
	IEmbeddedResource Load(Uri P_0, LoadOptions P_1);

	void Store(IEmbeddedResource P_0);
}
internal interface IStringSink
{
	void Write(string P_0);
}
/// <summary>
/// Each member is a distinct single bit (1, 2, 4 up to 0x8000), so flags combine with OR without
/// clashing, even though the enum lacks the Flags attribute and the members are not listed in bit
/// order.
/// </summary>
internal enum MessageFlags
{
	Read = 1,
	Unsent = 8,
	Resend = 0x80,
	Unmodified = 2,
	Submitted = 4,
	HasAttach = 0x10,
	FromMe = 0x20,
	FAI = 0x40,
	NotifyRead = 0x100,
	NotifyUnread = 0x200,
	EverRead = 0x400,
	Internet = 0x2000,
	Untrusted = 0x8000
}
/// <summary>
/// Each value is one bit from 1 to 0x20, so rights combine with OR.
/// </summary>
internal enum FolderAccess
{
	Modify = 1,
	Read = 2,
	Delete = 4,
	CreateHierarchyTable = 8,
	CreateContentsTable = 0x10,
	CreateAssociatedContentsTable = 0x20
}
/// <summary>
/// MailUser takes 0 implicitly; the remaining values are explicit and non-contiguous (1, 3, 7, 8,
/// 9).
/// </summary>
internal enum MapiObjectType
{
	MailUser,
	DistributionList = 1,
	DynamicDistributionList = 3,
	ConferenceRoom = 7,
	Equipment = 8,
	SecurityDistributionList = 9
}
internal enum OperationStatus
{
	NotSupported,
	NotAvailable,
	Error,
	Success
}
internal interface OcspRequestSource
{
	byte[] SendRequest(string url, byte[] data);
}
internal enum LoadOptions
{
	Image,
	StyleSheet,
	Html
}
/// <summary>
/// MoveNext, GetCurrent and Reset follow the shape of System.Collections.IEnumerator, but
/// GetCurrent is a method rather than a Current property.
/// </summary>
internal interface ISequenceIterator
{
	bool MoveNext();

	object GetCurrent();

	void Reset();
}
internal interface RecordBase
{
	ICollection<string> GetItems();
}
internal enum HashAlgorithmKind
{
	Unknown,
	SHA1,
	SHA256,
	SHA384,
	SHA512
}
/// <summary>
/// The in modifier passes both structs by read-only reference, so values are not copied for each
/// comparison and cannot be modified; the two type parameters let values of different struct types
/// be compared.
/// </summary>
internal interface IStructComparer<T0, T1> where T0 : struct where T1 : struct
{
	int Compare(in T0 P_0, in T1 P_1);
}
/// <summary>
/// Typed counterpart to Freezable.Clone, returning T instead of object.
/// </summary>
internal interface ValueCopier<T> where T : Freezable
{
	T Clone(T P_0);
}
/// <summary>
/// None through Refused take 0 to 5, lining up with the DNS RCODE values; Unknown = 6 follows them.
/// </summary>
internal enum DnsResponseCode
{
	None,
	Format,
	Server,
	Name,
	NotImplemented,
	Refused,
	Unknown
}
/// <summary>
/// IN = 1 starts the DNS CLASS codes, so CS, CH and HS take 2, 3 and 4.
/// </summary>
internal enum RecordClass
{
	IN = 1,
	CS,
	CH,
	HS
}
/// <summary>
/// Besides the stream position it exposes capacity, length, offset and count as int, and SetCount
/// is the only setter among those four.
/// </summary>
internal interface CharSourceBase : IDisposable
{
	Stream GetBaseStream();

	long GetPosition();

	void SetPosition(long position);

	int GetCapacity();

	int GetLength();

	int GetOffset();

	int GetCount();

	void SetCount(int count);
}
internal interface ClientBase
{
	void SetRange(int P_0, int P_1, int P_2);
}
internal interface Item
{
	bool IsEnabled();

	string GetFileName();

	string GetContentType();

	byte[] GetBytes(string hashAlgorithmName);

	void WriteXml(XmlWriter writer);
}
internal enum DnsMessageType
{
	Query,
	Response
}
internal interface ResourceLoaderBase
{
	byte[] ReadEmbeddedBytes(string path);
}
internal enum EncodingMode
{
	Default,
	EncodedText,
	EncodedPhrase
}
/// <summary>
/// OpenStream takes the same LoadOptions as IResourceLoader.Load and returns a MemoryStream.
/// </summary>
internal interface ResourceLoaderBase2
{
	Uri GetBaseUri();

	MemoryStream OpenStream(string P_0, LoadOptions P_1);
}
internal delegate void VisitCallback(VisitContext context);
internal interface KeyHandlerBase
{
	byte[] DecodeKey(string P_0);
}
internal interface ISequenceEnumerable
{
	ISequenceIterator GetSource();
}
internal interface ISequenceDisposer
{
	void Finish();
}
internal interface IResettable
{
	bool IsEnabled();
}
/// <summary>
/// InvisibleInRtf takes 2 implicitly, so the three members are the separate bits 1, 2 and 4.
/// </summary>
internal enum AttachmentFlags
{
	InvisibleInHtml = 1,
	InvisibleInRtf,
	RenderedInBody = 4
}
/// <summary>
/// Status replies are negative, from Continue = -6 to Bye = -1, while data responses count up from
/// Capability = 0 to Fetch = 9. Unknown = int.MaxValue sits above both ranges, so a sign test
/// separates status replies from data responses.
/// </summary>
internal enum ImapStatus
{
	Continue = -6,
	Ok = -5,
	No = -4,
	Bad = -3,
	Preauth = -2,
	Bye = -1,
	Capability = 0,
	List,
	Lsub,
	Status,
	Search,
	Flags,
	Exists,
	Recent,
	Expunge,
	Fetch,
	Unknown = int.MaxValue
}
internal enum AccessMode
{
	ReadOnly,
	Modify
}
internal interface IBufferSlot<T> : IBufferOwner<T>, IDisposable
{
	void Commit(int P_0, bool P_1);
}
internal enum EncodingLevel
{
	Plain,
	Quoted,
	Encoded
}
internal enum ZoneValue
{
	Unsupported,
	Categories,
	Description,
	Location,
	PercentComplete,
	Priority,
	Status,
	Summary,
	Dtend,
	Dtstart,
	Duration,
	Due,
	Attendee,
	Organizer,
	Rrule,
	Action,
	Trigger,
	Completed,
	Uid,
	Dtstamp,
	Version,
	Prodid,
	Method,
	XGbeCalendarid
}
internal enum CalendarToken
{
	CalendarStart,
	CalendarEnd,
	EventStart,
	EventEnd,
	TodoStart,
	TodoEnd,
	AlarmStart,
	AlarmEnd,
	JournalStart,
	JournalEnd,
	FreeBusyStart,
	FreeBusyEnd,
	TimezoneStart,
	TimezoneEnd,
	Property
}
internal enum RecipientKind
{
	Primary = 1,
	Cc,
	Bcc
}
internal interface ChangeListener<T> where T : Freezable
{
	void Fixate(ValueHolder<T> P_0);
}
internal interface IChunkReader
{
	ArraySegment<byte> ReadChunk(ref int P_0);
}
/// <summary>
/// Alpha through Boundary take 0 to 9, and DotAtom restarts at 100, so the later members run from
/// 100 to 106 and stay apart from the first group.
/// </summary>
internal enum TokenKind
{
	Alpha,
	Whitespace,
	Atom,
	Word,
	HeaderName,
	HeaderParameter,
	EncodedWordParameter,
	DigestToken,
	ImapAtom,
	Boundary,
	DotAtom = 100,
	SpacedDotAtom,
	Phrase,
	InternationalPhrase,
	UnquotedHeaderParameter,
	InternationalDotAtom,
	InternationalSpacedDotAtom
}
internal interface ValueHolder<T> where T : Freezable
{
	T GetValue();

	void SetValue(T value);
}
/// <summary>
/// Inherits GetSource from ISequenceEnumerable, which returns the untyped iterator, and adds
/// GetEnumerator for the typed one.
/// </summary>
internal interface SequenceBase<T> : ISequenceEnumerable
{
	ITypedEnumerator<T> GetEnumerator();
}
internal enum AccessKind
{
	WriteXlsx,
	WriteXls,
	WriteCsv,
	WriteHtml,
	WriteDocx,
	WriteTxt,
	WriteRtf,
	WriteMarkdown,
	WriteOdt,
	WritePptx,
	WriteImage,
	All
}
internal enum NullabilityState
{
	Unknown,
	NotNull,
	Nullable
}
internal enum ImapResponseCode
{
	None,
	Alert,
	BadCharset,
	Capability,
	Parse,
	PermanentFlags,
	ReadOnly,
	ReadWrite,
	TryCreate,
	UidNext,
	UidValidity,
	Unseen,
	Unknown
}
/// <summary>
/// AddressBookContainer = 4 and MessageObject = 5 are explicit, and MailUser, AttachmentObject and
/// DistributionList follow as 6, 7 and 8; 3 has no member.
/// </summary>
internal enum MapiObjectKind
{
	StoreObject = 1,
	AddressBookObject,
	AddressBookContainer = 4,
	MessageObject = 5,
	MailUser,
	AttachmentObject,
	DistributionList
}
/// <summary>
/// StandardQuery, InverseQuery and ServerStatus take 0, 1 and 2, the DNS OPCODE values; Unknown is
/// 3.
/// </summary>
internal enum DnsOpCodes
{
	StandardQuery,
	InverseQuery,
	ServerStatus,
	Unknown
}
namespace GemBox
{
	internal interface IProgressTracker
	{
		void IncrementTotalTasks(long increment);

		void TaskCompleted();

		void TasksCompleted(long count);

		void PercentageCompleted(double percentage);

		void CompleteAllTasks();

		void Pause();

		void Resume();
	}
}
namespace GemBox.Email
{
	public enum FreeLimitReachedAction
	{
		ThrowException,
		Stop
	}
	public interface IMailMergeDataSource
	{
		bool MoveNext();

		bool Contains(string valueName);

		string GetValue(string valueName);
	}
	/// <summary>
	/// Each level includes the bits of the one before: Domain = 3 is Syntax (1) plus 2, Server = 7
	/// adds 4 and Mailbox = 0xF adds 8, so HasFlag(Syntax) is true for every member.
	/// </summary>
	[Flags]
	public enum MailAddressValidationOptions
	{
		Syntax = 1,
		Domain = 3,
		Server = 7,
		Mailbox = 0xF
	}
	public enum MailAddressValidationStatus
	{
		Ok,
		InvalidFormat,
		InvalidHost,
		ServerConnectionError,
		ServerTemporarilyUnavailable,
		ServerError,
		InvalidAddress
	}
	public enum MailMessageFormat
	{
		Eml,
		Mhtml,
		Msg,
		Mbox
	}
	/// <summary>
	/// Normal is 0, so default(MailPriority) is Normal.
	/// </summary>
	public enum MailPriority
	{
		Normal,
		Low,
		High
	}
	public enum MessageSecurityType
	{
		None,
		ClearSigned,
		OpaqueSigned
	}
}
namespace GemBox.Email.Calendar
{
	public enum CalendarFormat
	{
		Ical
	}
	/// <summary>
	/// Unspecified comes last with value 8, so default(CalendarMethod) is Publish; EventStatus and
	/// TaskStatus instead put Unspecified at 0.
	/// </summary>
	public enum CalendarMethod
	{
		Publish,
		Request,
		Reply,
		Add,
		Cancel,
		Refresh,
		Counter,
		Declinecounter,
		Unspecified
	}
	public enum EventStatus
	{
		Unspecified,
		Tentative,
		Confirmed,
		Cancelled
	}
	public enum Frequency
	{
		Never,
		Daily,
		Weekly,
		Monthly,
		Yearly,
		Unsupported
	}
	public enum ReminderAction
	{
		Display,
		Audio,
		Email
	}
	public enum TaskStatus
	{
		Unspecified,
		NeedsAction,
		Completed,
		InProcess,
		Cancelled
	}
}
namespace GemBox.Email.Exchange
{
	/// <summary>
	/// Shares its name with GemBox.Email.Graph.DefaultFolders but not its numbering: Drafts is 4
	/// here and 5 there, and Inbox is 5 here and 6 there, so a numeric cast between the two gives a
	/// different folder.
	/// </summary>
	public enum DefaultFolders
	{
		Root,
		Calendar,
		Contacts,
		Deleted,
		Drafts,
		Inbox,
		Journal,
		Notes,
		Outbox,
		Sent,
		Tasks,
		Junk,
		Favorites
	}
	public enum ExchangeAuthentication
	{
		Basic,
		OAuth2
	}
}
namespace GemBox.Email.Graph
{
	public enum DefaultFolders
	{
		Root,
		Archive,
		Clutter,
		ConversationHistory,
		DeletedItems,
		Drafts,
		Inbox,
		JunkEmail,
		Outbox,
		RecoverableItemsDeletions,
		Scheduled,
		SearchFolders,
		SentItems
	}
}
namespace GemBox.Email.Imap
{
	/// <summary>
	/// Native = -1 puts Login at 0, so Login to XOAuth2 carry 0 to 4, the same numbers as
	/// SaslMechanism and SmtpAuthentication.
	/// </summary>
	public enum ImapAuthentication
	{
		Native = -1,
		Login,
		Plain,
		DigestMd5,
		CramMd5,
		XOAuth2
	}
	public enum ImapCapability
	{
		Imap4,
		Imap4rev1,
		StartTls,
		LoginDisabled,
		Authenticate,
		Children,
		Idle,
		Move,
		LiteralPlus,
		LiteralMinus
	}
	public enum ImapFolderFlag
	{
		NoInferiors,
		NoSelect,
		Marked,
		Unmarked,
		NonExistent,
		Subscribed,
		Remote,
		HasChildren,
		HasNoChildren,
		Inbox,
		All,
		Archive,
		Drafts,
		Flagged,
		Junk,
		Sent,
		Trash
	}
}
namespace GemBox.Email.Imap.Protocol
{
	/// <summary>
	/// Member names are spelled as the upper-case protocol command words.
	/// </summary>
	internal enum ImapCommand
	{
		CAPABILITY,
		NOOP,
		LOGOUT,
		STARTTLS,
		AUTHENTICATE,
		LOGIN,
		SELECT,
		EXAMINE,
		CREATE,
		DELETE,
		RENAME,
		SUBSCRIBE,
		UNSUBSCRIBE,
		LIST,
		LSUB,
		STATUS,
		APPEND,
		CHECK,
		CLOSE,
		EXPUNGE,
		SEARCH,
		FETCH,
		STORE,
		COPY,
		UID,
		MOVE
	}
}
namespace GemBox.Email.Mime
{
	public enum ContentDispositionType
	{
		Attachment,
		Inline,
		Unknown
	}
	public enum HeaderId
	{
		Custom,
		Extension,
		Version = 10,
		Date,
		From,
		Sender,
		To,
		Cc,
		Bcc,
		MessageId,
		ResentDate,
		ResentFrom,
		ResentSender,
		ResentTo,
		ResentCc,
		ResentBcc,
		ResentMessageId,
		ReplyTo,
		InReplyTo,
		References,
		Subject,
		Comments,
		Keywords,
		ReturnPath,
		Received,
		ReturnReceiptTo,
		DispositionNotificationTo,
		ContentType,
		ContentDisposition,
		ContentTransferEncoding,
		ContentDescription,
		ContentId,
		ContentLocation,
		Priority,
		Importance
	}
	public enum TransferEncodingType
	{
		Unknown,
		SevenBit,
		EightBit,
		Binary,
		QuotedPrintable,
		Base64
	}
}
namespace GemBox.Email.Msg.Properties
{
	/// <summary>
	/// Backed by uint, and every member is given explicitly, so the order of the list does not
	/// affect the values.
	/// </summary>
	public enum PropertyLid : uint
	{
		SmartNoAttach = 34068u,
		Private = 34054u,
		SideEffects = 34064u,
		CommonStart = 34070u,
		CommonEnd = 34071u,
		Categories = 36864u,
		Classification = 34230u,
		ClassificationDescription = 34231u,
		Classified = 34229u,
		InfoPathFormName = 34225u,
		AgingDontAgeMe = 34062u,
		CurrentVersion = 34130u,
		CurrentVersionName = 34132u,
		ContactLinkEntry = 34181u,
		Contacts = 34106u,
		ContactLinkName = 34182u,
		ContactLinkSearchKey = 34180u,
		ReminderSet = 34051u,
		ReminderDelta = 34049u,
		TaskMode = 34072u,
		ValidFlagStringProof = 34239u,
		InternetAccountName = 34176u,
		InternetAccountStamp = 34177u
	}
	/// <summary>
	/// Members without an initializer take the previous value plus one. LastModificationTime is
	/// 12296 after CreationTime = 12295, MessageSize is 3592 after MessageFlags = 3591, and
	/// PolicyTag through ArchiveDate run 12313 to 12319 after ArchiveTag = 12312. Moving or
	/// inserting a member changes those implicit numbers.
	/// </summary>
	public enum PropertyTag
	{
		Access = 4084,
		AccessLevel = 4087,
		ChangeKey = 26082,
		CreationTime = 12295,
		LastModificationTime,
		LastModifierName = 16378,
		ObjectType = 4094,
		RecordKey = 4089,
		ReportSearchKey = 84,
		HasAttachment = 3611,
		MessageClass = 26,
		MessageCodepage = 16381,
		MessageLocaleId = 16369,
		MessageFlags = 3591,
		MessageSize,
		MessageStatus = 3607,
		SubjectPrefix = 61,
		NormalizedSubject = 3613,
		Importance = 23,
		Priority = 38,
		Sensitivity = 54,
		AutoForwarded = 5,
		AutoForwardComment = 4,
		StoreSupportMask = 13325,
		ScheduleInfoDelegateNames = 26692,
		InternetReferences = 4153,
		MimeSkeleton = 25840,
		TnefCorrelationKey = 127,
		AddressBookDisplayNamePrintable = 14847,
		CreatorEntryId = 16377,
		LastModifierEntryId = 16379,
		AlternateRecipientAllowed = 2,
		Responsibility = 3599,
		Rowid = 12288,
		HasNamedProperties = 26186,
		RecipientOrder = 24543,
		PurportedSenderDomain = 16515,
		StoreEntryId = 4091,
		TrustSender = 3705,
		Subject = 55,
		MessageRecipients = 3602,
		LocalCommitTime = 26377,
		CreatorName = 16376,
		MessageAttachments = 3603,
		Read = 3689,
		RecipientDisplayName = 24566,
		RecipientEntryId = 24567,
		Body = 4096,
		NativeBody = 4118,
		Html = 4115,
		RtfCompressed = 4105,
		RtfInSync = 3615,
		InternetCodepage = 16350,
		BodyContentId = 4117,
		BodyContentLocation = 4116,
		ArchiveTag = 12312,
		PolicyTag,
		RetentionPeriod,
		StartDateEtc,
		RetentionDate,
		RetentionFlags,
		ArchivePeriod,
		ArchiveDate,
		DisplayName = 12289,
		AttachSize = 3616,
		/// <summary>
		/// AttachNumber is 3617, one past AttachSize = 3616; likewise RenderingPosition becomes
		/// 14091 and AttachmentHidden becomes 32766.
		/// </summary>
		AttachNumber,
		AttachDataBinary = 14081,
		AttachMethod = 14085,
		AttachLongFilename = 14087,
		AttachFilename = 14084,
		AttachExtension = 14083,
		AttachLongPathname = 14093,
		AttachPathname = 14088,
		AttachTag = 14090,
		RenderingPosition,
		AttachRendering = 14089,
		AttachFlags = 14100,
		AttachTransportName = 14092,
		AttachEncoding = 14082,
		AttachAdditionalInformation = 14095,
		AttachmentLinkId = 32762,
		AttachmentFlags = 32765,
		AttachmentHidden,
		TextAttachmentCharset = 14107,
		AttachMimeTag = 14094,
		AttachContentId = 14098,
		AttachContentLocation,
		AttachContentBase = 14097,
		AttachPayloadClass = 14106,
		AttachPayloadProviderGuidString = 14105,
		DisplayTo = 3588,
		DisplayCc = 3587,
		DisplayBcc = 3586,
		OriginatorDeliveryReportRequested = 35,
		ReadReceiptRequested = 41,
		ConversationIndex = 113,
		ConversationTopic = 112,
		DeleteAfterSubmit = 3585,
		IconIndex = 4224,
		SearchKey = 12299,
		EntryId = 4095,
		AddressType = 12290,
		EmailAddress,
		DisplayType = 14592,
		SendRichInfo = 14912,
		SendInternetEncoding = 14961,
		RecipientFlags = 24573,
		RecipientTrackStatus = 24575,
		InstanceKey = 4086,
		RecipientType = 3093,
		MessageDeliveryTime = 3590,
		ExceptionStartTime = 32763,
		ExceptionEndTime,
		AttachmentContactPhoto = 32767,
		RecipientResourceState = 24542,
		ClientSubmitTime = 57,
		SentRepresentingSearchKey = 59,
		ReceivedByEntryId = 63,
		ReceivedByName,
		SentRepresentingEntryId = 65,
		SentRepresentingName,
		ReceivedRepresentingEntryId = 67,
		ReceivedRepresentingName,
		ReceivedBySearchKey = 81,
		ReceivedRepresentingSearchKey,
		/// <summary>
		/// SentRepresentingEmailAddress becomes 101; ReceivedByAddressType = 117 then makes the
		/// next three members 118, 119 and 120.
		/// </summary>
		SentRepresentingAddressType = 100,
		SentRepresentingEmailAddress,
		ReceivedByAddressType = 117,
		ReceivedByEmailAddress,
		ReceivedRepresentingAddressType,
		ReceivedRepresentingEmailAddress,
		TransportMessageHeaders = 125,
		/// <summary>
		/// SenderName is 3098; after SenderSearchKey = 3101, the address type and email address
		/// take 3102 and 3103.
		/// </summary>
		SenderEntryId = 3097,
		SenderName,
		SenderSearchKey = 3101,
		SenderAddressType,
		SenderEmailAddress,
		InternetMessageId = 4149,
		InReplyToId = 4162,
		ConversationIndexTracking = 12310,
		PredecessorChangeList = 26083,
		OriginalMessageId = 4166,
		SmtpAddress = 14846,
		SenderSmtpAddress = 23809,
		SentRepresentingSmtpAddress,
		SenderSmtpAddressAlternate = 23818
	}
}
namespace GemBox.Email.Pop
{
	/// <summary>
	/// Native = -2 makes Apop -1, so Login through XOAuth2 again land on 0 to 4, matching
	/// SaslMechanism.
	/// </summary>
	public enum PopAuthentication
	{
		Native = -2,
		Apop,
		Login,
		Plain,
		DigestMd5,
		CramMd5,
		XOAuth2
	}
	public enum PopCapability
	{
		Apop,
		Expire,
		Lang,
		LoginDelay,
		Pipelining,
		ResponseCodes,
		Sasl,
		StartTls,
		Top,
		Uidl,
		User,
		Utf8
	}
}
namespace GemBox.Email.Pop.Protocol
{
	internal enum PopCommand
	{
		CAPA,
		STLS,
		USER,
		PASS,
		APOP,
		AUTH,
		STAT,
		LIST,
		RETR,
		DELE,
		RSET,
		TOP,
		UIDL,
		NOOP,
		QUIT
	}
}
namespace GemBox.Email.Security
{
	public enum ConnectionSecurity
	{
		None,
		StartTls,
		Ssl,
		Auto
	}
	/// <summary>
	/// Uses the same 0 to 4 numbering as the internal HashAlgorithmKind.
	/// </summary>
	public enum EmailHashAlgorithm
	{
		Unknown,
		SHA1,
		SHA256,
		SHA384,
		SHA512
	}
	internal enum SaslMechanism
	{
		Login,
		Plain,
		DigestMd5,
		CramMd5,
		XOAuth2
	}
}
namespace GemBox.Email.Smtp
{
	public enum SmtpAuthentication
	{
		Login,
		Plain,
		DigestMd5,
		CramMd5,
		XOAuth2
	}
	public enum SmtpCapability
	{
		EightBitMime,
		Authenticate,
		DeliveryStatusNotification,
		Help,
		Pipelining,
		Size,
		StartTls,
		SmtpUtf8
	}
}
namespace GemBox.Email.Smtp.Protocol
{
	internal enum SmtpCommand
	{
		EHLO,
		HELO,
		MAIL,
		RCPT,
		DATA,
		RSET,
		VRFY,
		EXPN,
		HELP,
		NOOP,
		QUIT,
		AUTH,
		STARTTLS
	}
}
