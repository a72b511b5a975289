using System.Collections.Concurrent;

using Contracts.Expressions.Clauses;
using Contracts.Expressions.Properties;

namespace Contracts.Expressions
{
  /// <summary>
  /// Custom parser for commands matching a registered prefix. It receives the token queue with the
  /// command token still at its head.
  /// </summary>
  public delegate Clause TokenParser(string command, System.Collections.Generic.Queue<Tokens.Token> tokens, ParserParameters parameters);
  public delegate string ClauseFormatter(string to_format, ParserParameters parameters);
  public delegate string StringEncoder(string to_encode);
  public delegate string StringDecoder(string to_dencode);


  /// <summary>
  /// Settings and hooks shared by one parse run. current is overwritten with each comparison being
  /// parsed and is used in error messages.
  /// </summary>
  public class ParserParameters
  {
    /// <summary>
    /// Change this value per preparse
    /// </summary>
    public bool IsPreParse { get; set; }

    /// <summary>
    /// Change this value per run time
    /// </summary>
    public bool PrintStringLiteralsInQuotes { get; set; }

    /// <summary>
    /// Change this value per runtime
    /// </summary>
    public bool ThrowExceptionAfterFailedPropMatch { get; set; }

    /// <summary>
    /// Per parser run time
    /// </summary>
    public string current;


    /// <summary>
    /// Per property
    /// </summary>
    public StringDecoder decoder;
    public StringEncoder encoder;
    public PropertyExpressionEngine engine;


    /// <summary>
    /// Per attribute set
    /// </summary>
    public string start_terminator = Parser.START_TERMINATOR;
    public string end_terminator = Parser.END_TERMINATOR;
    /// <summary>
    /// Looked up by prefix match in Parser.Parse after the built-in if handling. Iteration order
    /// decides which key wins when prefixes overlap.
    /// </summary>
    public ConcurrentDictionary<string, TokenParser> parsers;
    public bool return_blank_after_failed_prop_match;
    public bool return_unmodified_tag_if_no_match;

    public bool only_process_if_conditions;
    public bool include_utc_offset_for_datetime;

    /// <summary>
    /// Takes effect only together with only_process_if_conditions. Other commands inside an if
    /// block are then kept as literal text instead of throwing.
    /// </summary>
    public bool allow_variables_inside_if_statements;

    /// <summary>
    /// Per line
    /// </summary>
    public TokenParser simple_parser;

    public ParserParameters()
    {
      IsPreParse = false;
      PrintStringLiteralsInQuotes = false;
    }
  }
}
