/*
 * Template engine that expands variable references without database access. Input is split into
 * literal and command tokens at the configured start and end tokens, parsed with ParserParams and
 * printed against a variable map. IsExpressionTrue evaluates a condition by running it through
 * this same path.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using Contracts.Data;
using Contracts.Databases;

namespace Contracts.Expressions.Properties
{
    public class SimpleExpressionEngine : PropertyExpressionEngine
    {
        public ParserParameters ParserParams { get; set; } //Its there so people can change options for the expressionengine (output preferences, etc)

        /// <summary>
        /// The injected properties let templates print a file as its path and read a contact's
        /// first company. The parser parameters point back at this engine so that literals resolve
        /// through it.
        /// </summary>
        public SimpleExpressionEngine(string start_token, string end_token)
        {
            // Inject some entity based properties
            InjectProperty<FileInfo, string>("ToString", (file, current_db) => file?.path ?? string.Empty);
            InjectProperty<ContactInfo, CompanyInfo>("Company", (contact, current_db) => contact?.companies.FirstOrDefault());

            this.start_token = start_token;
            this.end_token = end_token;
            ParserParams = new ParserParameters
            {
                engine = this,
                return_unmodified_tag_if_no_match = true,
                start_terminator = "[",
                end_terminator = "]"
            };
        }

        public override void Setup()
        {
        }

        public override ISynergyEntity GetEntityByType(EntityID id, Type t, IDatabase db)
        {
            throw new NotImplementedException("Use another expression engine to get db lookups working.");
        }

        /// <summary>
        /// A null input or a null map returns the input unchanged.
        /// </summary>
        public string ProcessInputForVariables(string input, Dictionary<string, object> all_variables, bool require_terminators_on_top_level = false)
        {
            if (input == null || all_variables == null)
                return input;
            var tokens = Expressions.Tokenizer.Tokenize(input, start_token, end_token);
            var parsed = Expressions.Parser.Parse(tokens, ParserParams);
            var ret = parsed.Print(all_variables, require_terminators_on_top_level);
            return ret;
        }

        /// <summary>
        /// Boxes each string value so that the object-map overload does the work.
        /// </summary>
        public string ProcessInputForVariables(string input, Dictionary<string, string> all_variables, bool require_terminators_on_top_level = false)
        {
            return ProcessInputForVariables(input, all_variables.ToDictionary(x => x.Key, x => (object)x.Value), require_terminators_on_top_level);
        }

        /// <summary>
        /// Appends the literal "true" just after the first end token and requires the whole output
        /// to be exactly "true", so any other text the template produces makes the result false.
        /// Without an end token, IndexOf gives -1 and "true" goes at the very start.
        /// </summary>
        public override bool IsExpressionTrue(string expression, Dictionary<string, object> placeholders)
        {
            expression = expression.Insert(expression.IndexOf(end_token) + 1, "true");
            var result = ProcessInputForVariables(expression, placeholders, require_terminators_on_top_level: true);
            return result == "true";
        }
    }
}
