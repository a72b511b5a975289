/// <summary>
/// Specifies the padding scheme used for signing and verifying hash-based messages.
/// </summary>
internal enum SignatureScheme {

	// Was originally specified by RSA Laboratories in RFC 3447.
	// Was updated by RFC 8017.
	Pkcs1,

	// Was originally specified by RSA Laboratories in RFC 3447.
	// Was updated by RFC 8017.
	Pss
}
