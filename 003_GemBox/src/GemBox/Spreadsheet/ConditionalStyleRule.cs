/*
 * Bundles an optional color, a numeric predicate and a list of formatters into one rule that
 * cannot change after construction, since every setter is private. The formatter list is wrapped
 * in a ReadOnlyCollection. That wrapper reflects later changes to the list passed in, and it
 * throws on a null list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GemBox.Spreadsheet
{
	internal sealed class ConditionalStyleRule
	{
		private SpreadsheetColor? color;
		private Predicate<double> valuePredicate;
		private ReadOnlyCollection<IFormatter> rules;

		public ConditionalStyleRule(SpreadsheetColor? color, Predicate<double> valuePredicate, IList<IFormatter> rules) {
			this.SetColor(color);
			this.SetValuePredicate(valuePredicate);
			this.SetRules(new(rules));
		}

		public SpreadsheetColor? GetColor() {
			return color;
		}

		private void SetColor(SpreadsheetColor? value) {
			color = value;
		}

		public Predicate<double> GetValuePredicate() {
			return valuePredicate;
		}

		private void SetValuePredicate(Predicate<double> value) {
			valuePredicate = value;
		}

		public ReadOnlyCollection<IFormatter> GetRules() {
			return rules;
		}

		private void SetRules(ReadOnlyCollection<IFormatter> value) {
			rules = value;
		}
	}
}
