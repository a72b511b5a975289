/*
 * Barcode option source that returns a list of guard patterns and a list of integer indices.
 */
using System.Collections.Generic;

internal interface IBarcodeOptions
{
	IList<GuardPattern> GetGuardPatterns();

	IList<int> GetIndices();
}
