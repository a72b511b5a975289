/*
 * Wraps a named pipe client that opens a two-way asynchronous connection to a server pipe and
 * hands back the connected stream for message exchange.
 */
using System.IO.Pipes;

namespace Contracts.IPC
{
    public class IpcClientPipe
    {
        private readonly NamedPipeClientStream m_pipe;

        #region Constructor

        public IpcClientPipe(string serverName, string pipename)
        {
            m_pipe = new NamedPipeClientStream(serverName, pipename,
                PipeDirection.InOut,
                PipeOptions.WriteThrough | PipeOptions.Asynchronous);
        }

        #endregion

        #region Public Methods

        public PipeStream Connect(int timeout)
        {
            m_pipe.Connect(timeout);
            // Message read mode can only be set once the pipe is connected, so this must follow
            // Connect.
            m_pipe.ReadMode = PipeTransmissionMode.Message;
            return m_pipe;
        }

        #endregion
    }
}
