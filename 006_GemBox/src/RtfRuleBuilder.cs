/*
 * Steps an RtfReader through its tokens. Control words and destinations it does not handle are
 * dropped or skipped first, and every other token is offered to caller rules in the order they
 * were added. The shared FormatStateTracker gets a saved state at each group start the loop sees,
 * and that state is restored after the matching group end has been handled. AddAction pushes list
 * ids that mark the nesting level where an action should fire. Callers add rules before calling
 * Process, which runs until end of input, a Break rule, a requested stop or a token nothing
 * handles.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal sealed class RtfRuleBuilder {
  private readonly RtfReader reader;
  private readonly FormatStateTracker tracker;
  /// <summary>
  /// Set by RequestStop. It is checked only when a token matched no rule and is not a group
  /// boundary, so the stop happens at the next such token.
  /// </summary>
  private bool stopRequested;
  /// <summary>
  /// Starts out true. When false, Process bypasses every built-in filter and passes each token
  /// straight to the rules.
  /// </summary>
  private bool enabled;
  /// <summary>
  /// Rules are tried in insertion order and never removed. The first one whose condition holds
  /// wins, so earlier rules hide later ones for the same token.
  /// </summary>
  private readonly List<RtfRuleBuilder.Rule> rules = new List<RtfRuleBuilder.Rule>();

  public RtfRuleBuilder(RtfReader reader, FormatStateTracker tracker)
  {
    this.reader = reader ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864910582));
    this.tracker = tracker ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864910465));
    this.SetEnabled(true);
  }

  public bool IsEnabled() => this.enabled;

  public void SetEnabled(bool value) => this.enabled = value;

  /// <summary>
  /// A Break rule has no action, so Process returns with the matching token still current and not
  /// consumed.
  /// </summary>
  public void AddBreak(Func<bool> condition) => this.AddRule(condition, null, LoopControl.Break);

  public void AddContinue(Func<bool> condition) => this.AddRule(condition, new Action(this.AdvanceReader), LoopControl.Continue);

  public void AddRule(Func<bool> condition, Action onMatch, LoopControl mode) => this.rules.Add(new RtfRuleBuilder.Rule(condition, onMatch, mode));

  /// <summary>
  /// Pushes the current table depth as a list id, then adds a rule that fires at a group end while
  /// the depth is at or below the tracker's current list id. For example, when registered at depth
  /// 2, a group end at depth 3 is ignored and one at depth 2 runs the action.
  /// </summary>
  public void AddAction(Action action, LoopControl mode)
  {
    RtfRuleBuilder.ActionClosure closure = new RtfRuleBuilder.ActionClosure();
    closure.owner = this;
    closure.action = action;
    this.tracker.PushListId(this.tracker.GetTableDepth());
    this.rules.Add(new RtfRuleBuilder.Rule(new Func<bool>(closure.IsGroupEnd), new Action(closure.InvokeAndEnd), mode));
  }

  public void RequestStop() => this.stopRequested = true;

  public void Process()
  {
    // The ready flag is cleared once it has been read. Because of that, a token revisited after a
    // rule that does not advance gets no second SaveState and no second restore.
    while (this.reader.GetCurrentToken().__n1bf22438e12f89480c46426a() != RtfTokenKind.Eof)
    {
      bool groupEnded = false;
      if (this.reader.IsTokenReady())
      {
        switch (this.reader.GetCurrentToken().__n1bf22438e12f89480c46426a())
        {
          case RtfTokenKind.GroupStart:
            this.tracker.SaveState();
            break;
          case RtfTokenKind.GroupEnd:
            // The restore waits until the rules have run, so a rule that matches this group end
            // still sees the group's state.
            groupEnded = true;
            break;
        }
        this.reader.SetTokenReady(false);
      }
      // Built-in filters: each one that applies consumes input and restarts the loop without
      // trying the rules. Most apply only to a word right after a group start.
      if (this.IsEnabled())
      {
        // Drops the word, plus the next token if it is blank text.
        if (this.reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864910492) && this.reader.IsAfterGroupStart())
        {
          this.reader.Advance();
          this.SkipBlankText();
          continue;
        }
        if (this.reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864910506) && this.reader.IsAfterGroupStart())
        {
          this.reader.Advance();
          continue;
        }
        if (this.reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864906848) && this.reader.IsAfterGroupStart())
        {
          this.reader.Advance();
          this.SkipPicture();
          continue;
        }
        if ((this.reader.GetCurrentToken().__n1bf22438e12f89480c46426a() == RtfTokenKind.IgnorableDestination || this.reader.GetCurrentToken().__n1bf22438e12f89480c46426a() == RtfTokenKind.ControlWord) && this.reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864906858) && this.reader.IsAfterGroupStart())
        {
          this.reader.Advance();
          continue;
        }
        // This filter applies anywhere, not only after a group start. A numeric parameter, when
        // present, becomes the numbering level; without one the level is kept.
        if (this.reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864908710))
        {
          if (this.reader.GetCurrentToken().__nd7ba14b287786046338da385().HasValue)
            this.tracker.SetNumberingLevel(this.reader.GetCurrentToken().__nd7ba14b287786046338da385().Value);
          this.reader.Advance();
          continue;
        }
        if ((this.reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864910504) || this.reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1865313864) || this.reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1865339486) || this.reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864910513)) && this.reader.IsAfterGroupStart())
        {
          this.reader.Advance();
          continue;
        }
        if (this.reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864910410) && this.reader.IsAfterGroupStart())
        {
          this.reader.Advance();
          continue;
        }
        // Tokens flagged as unknown destinations are dropped one at a time, whether or not they
        // open a group.
        if (RtfKeywordHelpers.HasTokenFlag(this.reader.GetCurrentToken(), RtfDestination.Unknown))
        {
          this.reader.Advance();
          continue;
        }
        if (this.reader.GetCurrentToken().__n1bf22438e12f89480c46426a() == RtfTokenKind.IgnorableDestination || this.reader.GetCurrentToken().__n1bf22438e12f89480c46426a() == RtfTokenKind.ControlWord)
        {
          // An unsupported destination that opens a group is skipped up to that group's end.
          if (RtfKeywordHelpers.HasTokenFlag(this.reader.GetCurrentToken(), RtfDestination.NotSupported) && this.reader.IsAfterGroupStart())
          {
            RtfKeywordHelpers.SkipToGroupEnd(this.reader, this.tracker);
            continue;
          }
        }
        if (RtfKeywordHelpers.IsSkippableDestination(this.reader.GetCurrentToken()) && this.reader.IsAfterGroupStart())
        {
          RtfKeywordHelpers.SkipToGroupEnd(this.reader, this.tracker);
          continue;
        }
        // An unsupported control word that is not at a group start is dropped by itself.
        if (this.reader.GetCurrentToken().__n1bf22438e12f89480c46426a() == RtfTokenKind.ControlWord && RtfKeywordHelpers.HasTokenFlag(this.reader.GetCurrentToken(), RtfDestination.NotSupported))
        {
          this.reader.Advance();
          continue;
        }
      }
      bool matched = false;
      bool stop = false;
      // Only the first matching rule runs. If it is a Break rule, the loop ends after the state
      // restore below.
      foreach (RtfRuleBuilder.Rule rule in this.rules)
      {
        Func<bool> condition = rule.Condition();
        if (condition != null && condition())
        {
          Action onMatch = rule.OnMatch();
          if (onMatch != null)
            onMatch();
          if (rule.Mode() == LoopControl.Break)
            stop = true;
          matched = true;
          break;
        }
      }
      // Runs for matched and unmatched tokens alike, so each SaveState from a group start is
      // paired with a restore.
      if (groupEnded)
        this.tracker.RestoreState();
      if (matched)
      {
        if (stop)
          break;
      }
      else if (this.reader.GetCurrentToken().__n1bf22438e12f89480c46426a() == RtfTokenKind.GroupStart || this.reader.GetCurrentToken().__n1bf22438e12f89480c46426a() == RtfTokenKind.GroupEnd)
      {
        // Leaves Process at a group end that closes below the current list id, handing that token
        // back unconsumed. For example, list id 3 at depth 2 stops here, while a list id of 0
        // never stops.
        if (this.reader.GetCurrentToken().__n1bf22438e12f89480c46426a() == RtfTokenKind.GroupEnd && this.tracker.GetCurrentListId() > 0 && this.tracker.GetTableDepth() < this.tracker.GetCurrentListId())
          break;
        this.reader.Advance();
      }
      else
      {
        // A requested stop is honoured only here, before an unexpected token is examined.
        if (this.stopRequested)
          break;
        // Header and footer words, header-information words and ignorable destinations are
        // consumed silently. Any other token reaching this point throws, with the message naming
        // its kind and text.
        if (RtfKeywordHelpers.IsHeaderFooterWord(this.reader.GetCurrentToken().__nb74fb76dc454612f909266e8()) || RtfKeywordHelpers.HasTokenFlag(this.reader.GetCurrentToken(), RtfDestination.HeaderInformation) || this.reader.GetCurrentToken().__n1bf22438e12f89480c46426a() == RtfTokenKind.IgnorableDestination)
          this.reader.Advance();
        else
          throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864910427), this.reader.GetCurrentToken().__n1bf22438e12f89480c46426a().ToString(), this.reader.GetCurrentToken().ToString()));
      }
    }
  }

  /// <summary>
  /// Consumes at most one token, and only a text token that is empty or whitespace once trimmed.
  /// </summary>
  private void SkipBlankText()
  {
    if (this.reader.GetCurrentToken().__n1bf22438e12f89480c46426a() != RtfTokenKind.Text || !string.IsNullOrEmpty(this.reader.GetCurrentToken().__nb74fb76dc454612f909266e8().Trim()))
      return;
    this.reader.Advance();
  }

  /// <summary>
  /// Expects the picture as a nested group and leaves any other token to the main loop. The state
  /// is saved here because this group start is consumed directly and never reaches the loop's
  /// SaveState.
  /// </summary>
  private void SkipPicture()
  {
    if (this.reader.GetCurrentToken().__n1bf22438e12f89480c46426a() != RtfTokenKind.GroupStart)
      return;
    this.tracker.SaveState();
    this.reader.Advance();
    RtfKeywordHelpers.SkipToGroupEnd(this.reader, this.tracker);
  }

  private void AdvanceReader() => this.reader.Advance();

  /// <summary>
  /// Ties one AddAction registration to the builder whose reader and tracker its condition reads.
  /// </summary>
  private sealed class ActionClosure
  {
    public RtfRuleBuilder owner;
    public Action action;

    public ActionClosure() {}

    internal bool IsGroupEnd() => this.owner.reader.GetCurrentToken().__n1bf22438e12f89480c46426a() == RtfTokenKind.GroupEnd && this.owner.tracker.GetTableDepth() <= this.owner.tracker.GetCurrentListId();

    /// <summary>
    /// The list id is popped only after the action returns. If the action throws, the id stays
    /// pushed.
    /// </summary>
    internal void InvokeAndEnd()
    {
      this.action();
      this.owner.tracker.PopListId();
    }
  }

  /// <summary>
  /// Once built, a Rule never changes, because its setters are private and only the constructor
  /// calls them. A null condition never matches, and a null action just skips the call.
  /// </summary>
  private sealed class Rule
  {
    private Func<bool> condition;
    private Action onMatch;
    private LoopControl mode;

    internal Rule(Func<bool> condition, Action onMatch, LoopControl mode)
    {
      this.SetCondition(condition);
      this.SetOnMatch(onMatch);
      this.SetMode(mode);
    }

    internal Func<bool> Condition() => this.condition;

    private void SetCondition(Func<bool> value) => this.condition = value;

    internal Action OnMatch() => this.onMatch;

    private void SetOnMatch(Action value) => this.onMatch = value;

    internal LoopControl Mode() => this.mode;

    private void SetMode(LoopControl value) => this.mode = value;
  }
}
