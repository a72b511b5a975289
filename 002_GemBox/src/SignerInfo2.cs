/*
 * Holds signer settings (providers, a label, a tag, recipient lists and a level) and estimates an
 * encoded byte size from them plus part sizes supplied by the caller.
 */
using System;
using System.Collections.Generic;

internal sealed class SignerInfo2 {
    private ICryptoProvider header = null;
    /// <summary>
    /// The lists have no setters; callers fill them through the getters.
    /// </summary>
    private IList<ICryptoProvider> headers = new List<ICryptoProvider>();
    private string label = ResourceStrings.ResolveString(1898331565);
    private object tag = null;
    private IList<Recipient> chunks = new List<Recipient>();
    private IList<Recipient> trailers = new List<Recipient>();
    private int level;

    public SignerInfo2() {}

    public ICryptoProvider GetHeader() {
        return header;
    }

    public void SetHeader(ICryptoProvider value) {
        header = value;
    }

    public IList<ICryptoProvider> GetHeaders() {
        return headers;
    }

    public string GetLabel() {
        return label;
    }

    public void SetLabel(string value) {
        label = value;
    }

    public object GetTag() {
        return tag;
    }

    public void SetTag(object value) {
        tag = value;
    }

    public IList<Recipient> GetChunks() {
        return chunks;
    }

    public IList<Recipient> GetTrailers() {
        return trailers;
    }

    /// <summary>
    /// Sums fixed byte counts with the sizes passed in. With flag true, no headers, chunks or
    /// trailers, a non-matching tag and all sizes zero, the result is 124; with flag false it is
    /// 148.
    /// </summary>
    public int EstimateSize(bool flag, int firstSize, int secondSize, int thirdSize, int fourthSize, int extraSize) {
        int total = 4;

        total += 6;

        total += 9;

        total += 4;

        total += 14;

        total++;

        total += 15;

        total += flag ? 11 : 35;

        // A base of 4 bytes plus 4 for each header provider.
        total += 4 * (1 + GetHeaders().Count);

        total += firstSize + secondSize;

        total += 4;

        total += 20;

        total++;

        total += 5 + thirdSize + fourthSize;

        total += 13;

        // This section counts only when chunks exist: each recipient adds 21 plus the length of
        // its first value, so every recipient needs at least one value, and the label's size is
        // counted only here.
        if (GetChunks().Count > 0) {
            total += 11;
            foreach (var recipient in GetChunks()) {
                total += 21 + recipient.GetValues()[0].Length;
            }
            total += 24;
            total += 15 + BinaryText.GetSize(GetLabel());
        }

        // The tag is compared through ToString; a null tag counts as 13.
        total += GetTag()?.ToString() == ResourceStrings.ResolveString(1898331554) ? 65 : 13;

        total += extraSize;

        // Trailers use the same per-recipient cost, without the extra 24 bytes or the label.
        if (GetTrailers().Count > 0) {
            total += 11;
            foreach (var recipient in GetTrailers()) {
                total += 21 + recipient.GetValues()[0].Length;
            }
        }

        return total;
    }

    public int GetLevel() {
        return level;
    }

    public void SetLevel(int value) {
        level = value;
    }
}
