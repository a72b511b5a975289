/*
 * Writes style rules and their name-value declarations to a text writer, either pretty-printed or
 * compact when WriterOptions.DisableFormatting is set. WriteRule writes the selector and
 * dispatches on the node kind, and groups recurse into WriteRule, so the shared writer's Indent
 * tracks nesting depth.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.IO;

internal sealed class DeclarationWriter
{
	private readonly IndentedTextWriter writer;
	private readonly Boolean formatted;

	public DeclarationWriter(TextWriter textWriter, WriterOptions options) : this(new IndentedTextWriter(textWriter, StringTable.GetString(-1060762354)) { NewLine = Environment.NewLine }, options) {
	}

	public DeclarationWriter(IndentedTextWriter writer, WriterOptions options) {
		this.writer = writer;
		formatted = (options & WriterOptions.DisableFormatting) == 0;
	}

	public void WriteDeclaration(NormalizedName declaration) {
		writer.Write(declaration.LowerName());
		writer.Write(':');
		// Formatted output gives "name: value;" and compact output gives "name:value;".
		if (formatted) writer.Write(' ');

		writer.Write(declaration.CanonicalValue());

		// Flagged declarations get a space and a fixed suffix from the string table before the
		// semicolon.
		if (declaration.IsFlagged()) {
			writer.Write(' ');
			writer.Write(StringTable.GetString(-1060917573));
		}

		writer.Write(';');
	}

	private void WriteDeclarationBlock(IEnumerable<NormalizedName> declarations) {
		writer.Write('{');
		if (formatted) {
			writer.WriteLine();
			// Indent applies to lines started after this increment, so each declaration sits one
			// level deeper and the closing brace, written after the decrement, returns to the
			// outer level.
			writer.Indent++;
			foreach (NormalizedName p in declarations) {
				WriteDeclaration(p);
				writer.WriteLine();
			}
			writer.Indent--;
		}
		else {
			foreach (NormalizedName p in declarations) {
				WriteDeclaration(p);
			}
		}
		writer.Write('}');
	}

	private void WriteRuleBody(Rule rule) {
		WriteDeclarationBlock(rule.GetDeclarations());
	}

	private void WriteRuleBody(RuleGroup group) {
		writer.Write('{');
		if (formatted) {
			writer.WriteLine();
			writer.Indent++;

			foreach (RuleNode cssRule in group.GetRules())
			{
				WriteRule(cssRule);
				writer.WriteLine();
			}
			writer.Indent--;
		}
		else {
			foreach (RuleNode cssRule in group.GetRules())
			{
				WriteRule(cssRule);
			}
		}

		writer.Write('}');
	}

	private void WriteRuleBody(SimpleRule rule) {
		writer.Write(rule.GetText());
		writer.Write(';');
	}

	public void WriteRule(RuleNode rule) {
		writer.Write(rule.GetSelector().ToString());
		if (formatted) writer.Write(' ');

		switch (rule.GetKind())
		{
			case NodeKind.Rule: WriteRuleBody((Rule)rule); return;
			case NodeKind.Group: WriteRuleBody((RuleGroup)rule); return;
			// Any kind other than Rule or Group must be a SimpleRule, or the cast throws
			// InvalidCastException.
			default: WriteRuleBody((SimpleRule)rule); return;
		}
	}

	public void WriteRules(IEnumerable<RuleNode> cssStyleSheet) {
		Boolean first = true;
		foreach (RuleNode cssRule in cssStyleSheet)
		{
			if (first) {
				first = false;
			} else if (formatted) {
				writer.WriteLine();
				writer.WriteLine();
			}

			WriteRule(cssRule);
		}
	}
}
