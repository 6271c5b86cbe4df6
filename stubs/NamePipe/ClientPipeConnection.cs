// Stand-in for the maker's pipe library (NamePipe): a client over System.IO.Pipes. Each message is
// one line of UTF-8 text; the updater stand-in (stubs/Updater) serves the other end.
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;

namespace NamePipe
{
    public interface IInterProcessConnection : IDisposable
    {
        void Connect();
        void Write(string text);
        string Read();
        void Close();
    }

    public class ClientPipeConnection : IInterProcessConnection
    {
        private readonly string _pipeName;
        private readonly string _serverName;
        private NamedPipeClientStream _stream;
        private StreamReader _reader;
        private StreamWriter _writer;

        public ClientPipeConnection(string pipeName, string serverName)
        {
            _pipeName = pipeName;
            _serverName = serverName;
        }

        public void Connect()
        {
            Close();
            _stream = new NamedPipeClientStream(_serverName, _pipeName, PipeDirection.InOut);
            _stream.Connect(5000);
            _reader = new StreamReader(_stream, new UTF8Encoding(false));
            _writer = new StreamWriter(_stream, new UTF8Encoding(false)) { AutoFlush = true };
        }

        public void Write(string text)
        {
            _writer.WriteLine(text);
        }

        /// <summary>
        /// Waits for the server's answer; null when the server closed the pipe.
        /// </summary>
        public string Read()
        {
            return _reader.ReadLine();
        }

        public void Close()
        {
            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
