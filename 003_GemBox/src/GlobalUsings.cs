// The namespaces the newer files take for granted (the SDK's implicit usings): they name Stream, IDisposable, IEnumerable<T>, Enumerable... without usings.
global using System;
global using System.Collections.Generic;
global using System.IO;
global using System.Linq;
global using System.Threading;
global using System.Threading.Tasks;
