/*
 * Abstract email template that adds a set of named variables and parsing on top of EmailTemplate.
 * Subclasses store the variables and produce the substituted subject and message from them.
 */
using System.Collections.Generic;

namespace Contracts.Data
{
	public abstract class BaseParseableEmailTemplate : EmailTemplate
	{
		public abstract void SetVariables(Dictionary<string, object> variables);
		public abstract void AddVariable(string name, object value);
		public abstract Dictionary<string, object> Variables { get; }

		public abstract void Parse(out string parsed_subject, out string parsed_message);
		public abstract string Parse();

		/// <summary>
		/// Forwards the category, name, subject, data and digest of t to the main constructor, so t
		/// must not be null.
		/// </summary>
		public BaseParseableEmailTemplate(EmailTemplate t)
			: this(t.category, t.name, t.subject, t.data, t.digest)
		{ }
		
		public BaseParseableEmailTemplate(EmailTemplateCategory cat, string name, string subject, string data, string digest = null)
			: base(cat, name, subject, data, digest)
		{}

		public BaseParseableEmailTemplate()
		{ }
	}
}
