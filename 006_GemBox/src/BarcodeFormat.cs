/*
 * Lists barcode symbologies, from linear codes such as Code128 and EAN13 to QR, numbered from zero
 * in declaration order.
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum BarcodeFormat
{
	Code128,
	Code39,
	EAN8,
	EAN13,
	JAN8,
	JAN13,
	UPCA,
	UPCE,
	Codabar,
	ITF14,
	QR
}
