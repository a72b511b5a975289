/*
 * Describes one content-stream operator: it reports fixed kind and number values, writes its first
 * operand as a UTF-8 sequence, and builds its operand through the factory typed as a name object.
 */
#nullable enable

#pragma warning disable CS1591

	internal sealed class BeginMarkedContentOperator : global::IElementStore
	{
		public BeginMarkedContentOperator() : base() { }

		[global::System.Runtime.CompilerServices.SpecialName]
		public global::ColorSpace2 GetTemplate() => global::ColorSpace2.BMC;

		[global::System.Runtime.CompilerServices.SpecialName]
		public global::ClippingKind GetRegistry() => global::ClippingKind.MarkedContent;

		[global::System.Runtime.CompilerServices.SpecialName]
		public int GetVersion() => 561;

		public void Write(global::OperandList a, global::ContentWriter2 writer)
		{
			// Only the first operand is written; any further operands in the list are ignored.
			writer.Write((global::Utf8Sequence)a[0]);
		}

		public global::Operand2 Lookup(global::OperandList a) => global::OperandFactory.Create(this, a, global::PdfObjectType.Name);
	}

#pragma warning restore
