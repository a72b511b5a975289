/// <summary>
/// Abstract description of where a stream of data comes from, with a name, a URI, a modification
/// time and a way to open it.
/// </summary>
internal abstract class StreamSource
    {
        internal abstract System.Uri GetUri();

        internal abstract string GetName();

        internal abstract System.DateTime GetLastModified();

        internal abstract System.IO.Stream OpenStream();

        internal virtual bool IsCompressed() => false;

        /// <summary>
        /// A source that does not override this accepts only false; asking for compression throws
        /// NotSupportedException.
        /// </summary>
        internal virtual void SetCompressed(bool value)
        {
            if (value)
                throw new System.NotSupportedException();
        }

        internal StreamSource EnsureSeekable()
        {
            // When IsCompressed reports false, the source is wrapped by StreamWrapper; otherwise
            // the same instance is returned.
            if (!IsCompressed())
                return StreamWrapper.Wrap(this);

            return this;
        }

        public override string ToString() => GetUri()?.ToString() ?? base.ToString();
    }
