using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SynergyServerScripting.Reports
{
    /// <summary>
    /// Resolves the files a report XSLT includes or imports: relative names are looked up beside the
    /// report's assembly. Streams it opens are closed on Dispose.
    /// </summary>
    public class ReportXSLTResolver : XmlUrlResolver, IDisposable
    {
        private readonly IBaseReport _report;
        private readonly List<Stream> _opened = new List<Stream>();

        public ReportXSLTResolver(IBaseReport report)
        {
            _report = report;
        }

        public override Uri ResolveUri(Uri base_uri, string relative_uri)
        {
            if (base_uri == null || !base_uri.IsAbsoluteUri)
            {
                string dir = Path.GetDirectoryName(_report.GetType().Assembly.Location);
                base_uri = new Uri(dir + Path.DirectorySeparatorChar);
            }
            return base.ResolveUri(base_uri, relative_uri);
        }

        public override object GetEntity(Uri absolute_uri, string role, Type of_object_to_return)
        {
            object entity = base.GetEntity(absolute_uri, role, of_object_to_return);
            if (entity is Stream)
            {
                _opened.Add((Stream)entity);
            }
            return entity;
        }

        public void Dispose()
        {
            foreach (Stream s in _opened)
            {
                s.Dispose();
            }
            _opened.Clear();
        }
    }
}
