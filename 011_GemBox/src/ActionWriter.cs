/*
 * Records each output call as a closure instead of performing it, then plays the recorded calls,
 * in their original order, against whatever sink is passed to ReplayTo. The list is never cleared,
 * so replaying twice repeats every call. Each Add method returns this writer so that calls can be
 * chained.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class ActionWriter : IOutputSink
{
    private readonly List<Action<IOutputSink>> actions = new List<Action<IOutputSink>>();

    public ActionWriter(IOutputTarget target) : base(target)
    {
    }

    public override IOutputSink ReplayTo(IOutputSink sink)
    {
        foreach (Action<IOutputSink> action in actions)
        {
            action(sink);
        }
        return this;
    }

    public override IOutputSink AddTag(string name)
    {
        actions.Add(sink => sink.AddTag(name));
        return this;
    }

    public override IOutputSink AddNumber(in double number, string text)
    {
        // A lambda cannot capture an in parameter, so the value is copied to a local first and the
        // closure captures that copy.
        double value = number;
        actions.Add(sink => sink.AddNumber(in value, text));
        return this;
    }

    public override IOutputSink AddChar(char value)
    {
        actions.Add(sink => sink.AddChar(value));
        return this;
    }

    public override IOutputSink AddCharCount(char value, int count)
    {
        actions.Add(sink => sink.AddCharCount(value, count));
        return this;
    }

    public override IOutputSink AddText(string text)
    {
        actions.Add(sink => sink.AddText(text));
        return this;
    }

    public override IOutputSink AddStream(Stream stream)
    {
        actions.Add(sink => sink.AddStream(stream));
        return this;
    }
}
