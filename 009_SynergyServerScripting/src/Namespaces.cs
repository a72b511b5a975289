// Namespaces that `using` lines of this part name (Reports/Graph.cs) and no part declares; the types they held are not used here.
namespace Contracts.Exceptions { }
namespace Contracts.ExceptionHandling { }
