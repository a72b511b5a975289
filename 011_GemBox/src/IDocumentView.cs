/*
 * Ten parameterless getters returning ints, bools and enums; the first returns a nullable
 * CompressionMode2, so callers must handle a result with no value.
 */
#nullable disable

using System;

interface IDocumentView
{
	System.Nullable<CompressionMode2> __n23a5b538e5dca40de6fe0219();

	int __n3626a429f89ec642812b0959();

	CompressionEffort __n70f443584c59a0f7cfc89dd5();

	bool __n7fdf139d51cbc698499b57f3();

	int __n818b79484ae348a2926705b9();

	int __n59c059d851c737e9ed98d97e();

	int __n20b47cc5040507e3f0223327();

	BackgroundMode __nf6f5564b538134c4731749ee();

	bool __nea81f1cb7d7ae13491118b07();

	int __n399976e2514aa389599df60b();
}
