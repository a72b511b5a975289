/*
 * Serializable exception that only carries a message, passed straight to ExceptionBase2.
 */
using System;
[Serializable]
internal sealed class ProcessingException6: ExceptionBase2
{
public ProcessingException6(string message): base(message){}
}
