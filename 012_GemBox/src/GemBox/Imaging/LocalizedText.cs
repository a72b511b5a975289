/*
 * Holds one text entry in three variants, together with a packed locale id and flags. It compares
 * by all of these and the base key. It converts to a LocalizedTextValue by choosing a single
 * variant. ToCultureInfo turns the locale id into a CultureInfo when its bytes spell a language
 * and region.
 */
using System;
using System.Globalization;

using static GemBox.Imaging.ValueKind;

#nullable enable

namespace GemBox.Imaging
{
    internal sealed class LocalizedText : BaseKey, IEquatable<LocalizedText>
    {
        private readonly string? text;
        private readonly string? localeText;
        private readonly string? fallbackText;
        private readonly uint localeId;
        private readonly ushort flags;

        /// <summary>
        /// Uses DateTimeSource.Unknown as the source.
        /// </summary>
        public LocalizedText(string? text, string? localeText, string? fallbackText, uint localeId, ushort flags) : this(text, localeText, fallbackText, localeId, flags, DateTimeSource.Unknown)
        {
        }

        public LocalizedText(string? text, string? localeText, string? fallbackText, uint localeId, ushort flags, DateTimeSource source) : base(TextDescription, source)
        {
            this.text = text;
            this.localeText = localeText;
            this.fallbackText = fallbackText;
            this.localeId = localeId;
            this.flags = flags;
        }

        public string? GetText() => text;
        public string? GetLocaleText() => localeText;
        public string? GetFallbackText() => fallbackText;
        public uint GetLocaleId() => localeId;
        public ushort GetFlags() => flags;

        /// <summary>
        /// Prefers the locale text, tagged with a culture when localeId converts, then the plain
        /// text, then the fallback, and otherwise an empty string. The result always holds exactly
        /// one entry, and null input gives null.
        /// </summary>
        public static explicit operator LocalizedTextValue?(LocalizedText? tags)
        {
            if (tags is null)
                return null;

            LanguageTag txt;

            if (!string.IsNullOrEmpty(tags.GetLocaleText()))
            {
                var culture = ToCultureInfo(tags.GetLocaleId());
                txt = culture is not null ? new(culture, tags.GetLocaleText()) : new(tags.GetLocaleText());
            }
            else if (!string.IsNullOrEmpty(tags.GetText()))
            {
                txt = new(tags.GetText());
            }
            else if (!string.IsNullOrEmpty(tags.GetFallbackText()))
            {
                txt = new(tags.GetFallbackText());
            }
            else
                txt = new(string.Empty);

            return new(new[] { txt }, tags.amcv());
        }

        public override bool Equals(BaseKey? other)
        {
            return other is LocalizedText otherTags && Equals(otherTags);
        }
        
        /// <summary>
        /// Value equality over the base key and all five fields. The strings are compared
        /// ordinally, and two nulls count as equal.
        /// </summary>
        public bool Equals(LocalizedText? other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;

            return
                base.Equals(other) &&
                string.Equals(GetText(), other.GetText()) &&
                string.Equals(GetLocaleText(), other.GetLocaleText()) &&
                string.Equals(GetFallbackText(), other.GetFallbackText()) &&
                GetLocaleId() == other.GetLocaleId() &&
                GetFlags() == other.GetFlags();
        }

        public override bool Equals(object? other)
        {
            return other is LocalizedText otherTags && Equals(otherTags);
        }

        /// <summary>
        /// Combines the same five fields that Equals compares, with amcu() standing for the base
        /// part.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(amcu(), GetText(), GetLocaleText(), GetFallbackText(), GetLocaleId(), GetFlags());
        }

        /// <summary>
        /// Splits the id into four bytes, starting from the most significant. The first two must be
        /// lowercase ASCII and the last two uppercase, so 0x656E5553 gives "en-US". Zero, or any
        /// other byte pattern, yields null.
        /// </summary>
        internal static CultureInfo? ToCultureInfo(uint localeId)
        {
            if (localeId == 0u)
                return null;

            byte b = (byte)(localeId >> 24),
                b2 = (byte)(localeId >> 16),
                b3 = (byte)(localeId >> 8),
                b4 = (byte)(localeId >> 0);

            if ('a' <= b && b <= 'z' && 'a' <= b2 && b2 <= 'z' && 'A' <= b3 && b3 <= 'Z' && 'A' <= b4 && b4 <= 'Z')
            {
                try
                {
                    return new($"{(char)b}{(char)b2}-{(char)b3}{(char)b4}");
                }
                catch (ArgumentException)
                {
                    // Letters that form no known culture are treated like no culture.
                }
            }

            return null;
        }
    }
}
