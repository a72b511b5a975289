/*
 * Reads a Markdown stream into a new DocumentModel and sets how resources the Markdown refers to
 * are resolved. ReadDocument builds a URI-based resource loader from BaseAddress if it was ever
 * assigned, otherwise from the path passed in. When ResourceLoading has subscribers, that loader
 * is wrapped in an EventResourceLoader, which calls back through IResourceLoadingNotifier so this
 * instance creates the event args and raises the event. Text is decoded with Encoding, which
 * defaults to UTF-8 without BOM, and ShouldCloseInput reports closeInput, which is true by
 * default.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;

namespace GemBox.Document
{
    public sealed class MarkdownLoadOptions : LoadOptions, IResourceLoadingNotifier
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string baseAddress;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        EventHandler<ResourceLoadingEventArgs> resourceLoading;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool isBaseAddressSet;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool closeInput = true;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Encoding encoding = new UTF8Encoding(false);

        public MarkdownLoadOptions()
        {
        }

        public event EventHandler<ResourceLoadingEventArgs> ResourceLoading
        {
            add
            {
                var prev = resourceLoading;
                var curr = default(EventHandler<ResourceLoadingEventArgs>);

                // Lock-free subscribe: combine the handler with a snapshot and publish it only if
                // the field still holds that snapshot; otherwise CompareExchange returns the newer
                // value and the loop retries, so concurrent subscriptions are not lost.
                do
                {
                    curr = prev;
                    EventHandler<ResourceLoadingEventArgs> next = (EventHandler<ResourceLoadingEventArgs>)Delegate.Combine(curr, value);
                    prev = Interlocked.CompareExchange(ref resourceLoading, next, curr);
                } while (prev != curr);
            }
            remove
            {
                var prev = resourceLoading;
                var curr = default(EventHandler<ResourceLoadingEventArgs>);

                // Same retry loop as add, so a concurrent add or remove is never overwritten.
                do
                {
                    curr = prev;
                    EventHandler<ResourceLoadingEventArgs> next = (EventHandler<ResourceLoadingEventArgs>)Delegate.Remove(curr, value);
                    prev = Interlocked.CompareExchange(ref resourceLoading, next, curr);
                } while (prev != curr);
            }
        }

        internal bool HasResourceLoadingHandlers()
        {
            return resourceLoading != null;
        }


        internal bool IsBaseAddressSet()
        {
            return isBaseAddressSet;
        }

        void SetBaseAddressSet(bool value)
        {
            isBaseAddressSet = value;
        }

        public Encoding Encoding
        {
            get { return encoding; }
            set { encoding = value ?? throw new ArgumentNullException(nameof(value)); }
        }

        public string BaseAddress
        {
            get { return baseAddress; }
            set { SetBaseAddressSet(true); baseAddress = value; }
        }

        internal bool IsCloseInput()
        {
            return closeInput;
        }

        internal void SetCloseInput(bool value)
        {
            closeInput = value;
        }

        [SpecialName]
        internal override bool ShouldCloseInput()
        {
            return IsCloseInput();
        }

        internal override DocumentModel ReadDocument(Stream stream, string path)
        {
            // For example, with BaseAddress never assigned and path "docs/readme.md", relative
            // resources resolve against that path.
            ResourceLoader e = new UriResourceLoader(UriHelper.ToUri(IsBaseAddressSet() ? BaseAddress : path));
            // Without subscribers the plain loader is used, so no event args are created per
            // resource.
            if (HasResourceLoadingHandlers())
            {
                e = new EventResourceLoader(this, e);
            }

            // StreamReader still honours a byte order mark in the input, which takes precedence
            // over Encoding; the reader is not disposed here, so closing the stream is left to
            // ShouldCloseInput.
            var reader = new StreamReader(stream, Encoding);
            var document = new DocumentModel();
            MarkdownReader.Load(reader, document, e);

            return document;
        }

        ResourceEventArgs IResourceLoadingNotifier.CreateEventArgs(Uri uri, ResourceContext context)
        {
            return new ResourceLoadingEventArgs(uri, context);
        }

        void IResourceLoadingNotifier.OnResourceLoading(ResourceEventArgs e)
        {
            resourceLoading?.Invoke(this, e as ResourceLoadingEventArgs);
        }
    }
}
