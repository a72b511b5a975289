/*
 * Writes CSS declarations and rules to a TextWriter, either indented on separate lines or compact
 * when WriteOptions.DisableFormatting is set. WriteRules and WriteRule dispatch each rule by
 * RuleType. Group rules recurse into WriteRule for their nested rules, one indentation level
 * deeper.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;

namespace GemBox.Html.Internal
{
	internal sealed class CssFormatWriter
	{
		private readonly IndentedTextWriter writer;
		private readonly bool formatted;

		/// <summary>
		/// Wraps a plain writer with four-space indentation and the platform newline.
		/// </summary>
		public CssFormatWriter(TextWriter writer, WriteOptions options) : this(new IndentedTextWriter(writer, "    ") { NewLine = Environment.NewLine }, options)
		{
		}

		public CssFormatWriter(IndentedTextWriter writer, WriteOptions options)
		{
			this.writer = writer;
			this.formatted = (options & WriteOptions.DisableFormatting) == 0;
		}

		/// <summary>
		/// With formatting on this gives 'color: red !important;', and with it off 'color:red
		/// !important;'. The space before '!important' is always written.
		/// </summary>
		public void WriteProperty(CssProperty property)
		{
			writer.Write(property.Name);
			writer.Write(":");

			if (formatted)
			{
				writer.Write(" ");
			}

			writer.Write(property.Value);

			if (property.Important)
			{
				writer.Write(" ");
				writer.Write(FormatUtility.CssImportant);
			}

			writer.Write(";");
		}

		private void WriteProperties(IEnumerable<CssProperty> properties)
		{
			writer.Write("{");

			if (formatted)
			{
				writer.WriteLine();
				writer.Indent++;

				foreach (var property in properties)
				{
					WriteProperty(property);
					writer.WriteLine();
				}

				writer.Indent--;
			}
			else
			{
				foreach (var property in properties)
				{
					WriteProperty(property);
				}
			}

			writer.Write("}");
		}

		private void Write(CssRule items)
		{
			WriteProperties(items.Properties);
		}

		private void Write(CssRuleGroup item)
		{
			writer.Write("{");

			if (formatted)
			{
				writer.WriteLine();
				writer.Indent++;

				foreach (var rule in item.Rules)
				{
					WriteRule(rule);
					writer.WriteLine();
				}

				writer.Indent--;
			}
			else
			{
				foreach (var rule in item.Rules)
				{
					WriteRule(rule);
				}
			}

			writer.Write("}");
		}

		private void Write(CssRuleInstruction item)
		{
			writer.Write(item.Instruction);
			writer.Write(";");
		}

		/// <summary>
		/// The selector and an optional space come first. Any type other than Rule or Group is
		/// written as an instruction followed by ';'.
		/// </summary>
		public void WriteRule(CssRuleBase rule)
		{
			writer.Write(rule.Selector.ToString());

			if (formatted)
			{
				writer.Write(" ");
			}

			switch (rule.RuleType)
			{
				case CssRuleType.Rule:
					Write((CssRule)rule);
					break;
				case CssRuleType.Group:
					Write((CssRuleGroup)rule);
					break;
				default:
					Write((CssRuleInstruction)rule);
					break;
			}
		}

		/// <summary>
		/// When formatted, two line breaks end the previous rule and leave a blank line.
		/// Unformatted rules run together, e.g. 'h1{color:red;}h2{top:0;}'.
		/// </summary>
		public void WriteRules(IEnumerable<CssRuleBase> rules)
		{
			bool first = true;

			foreach (var rule in rules)
			{
				if (first)
				{
					first = false;
				}
				else if (formatted)
				{
					writer.WriteLine();
					writer.WriteLine();
				}

				WriteRule(rule);
			}
		}
	}
}
