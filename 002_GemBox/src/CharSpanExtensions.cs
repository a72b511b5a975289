/*
 * Extension helpers that wrap strings and spans in SpanReader or CharStepper and count items:
 * CountTokens defers to CodePoint.Count, CountCharacters steps a CharStepper to the end, and the
 * string overloads go through AsSpan.
 */
using System;

internal static class CharSpanExtensions {
    public static SpanReader AsCharReader(this ReadOnlySpan<char> text) {
        return new SpanReader(text);
    }

    public static SpanReader AsCharReader(this Span<char> text) {
        return new SpanReader(text);
    }

    public static int CountTokens(this string text) {
        return text.AsSpan().CountTokens();
    }

    public static int CountTokens(this ReadOnlySpan<char> text) {
        return CodePoint.Count(text);
    }

    public static int CountTokens(this Span<char> text) {
        return CodePoint.Count(text);
    }

    public static CharStepper AsCharCursor(this ReadOnlySpan<char> text) {
        return new CharStepper(text);
    }

    public static CharStepper AsCharCursor(this Span<char> text) {
        return new CharStepper(text);
    }

    public static int CountCharacters(this string text) {
        return text.AsSpan().CountCharacters();
    }

    /// <summary>
    /// Counts by advancing the stepper until MoveNext returns false, so it costs one full pass over
    /// the span; an empty span gives 0.
    /// </summary>
    public static int CountCharacters(this ReadOnlySpan<char> text) {
        int count = 0;
        CharStepper stepper = new CharStepper(text);
        while (stepper.MoveNext()) {
            count++;
        }

        return count;
    }

    public static int CountCharacters(this Span<char> text) {
        int count = 0;
        CharStepper stepper = new CharStepper(text);
        while (stepper.MoveNext()) {
            count++;
        }

        return count;
    }
}
