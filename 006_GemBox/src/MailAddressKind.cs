/// <summary>Specifies the type of value.</summary>
internal enum MailAddressKind
{
	/// <summary>The value contains an e-mail address.</summary>
	Address,
	/// <summary>The value contains list of e-mail addresses.</summary>
	MailboxList,
	/// <summary>The value contains either e-mail address or a list of e-mail addresses.</summary>
	AddressList
}
