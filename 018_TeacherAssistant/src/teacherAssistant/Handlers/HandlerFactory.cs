using System.Net.Sockets;

namespace teacherAssistant.Handlers
{
    /// <summary>
    /// The handler of a command (SocketServer): MirrorCastHandler for TP/EP, the only command handler shipped; any
    /// other command gets UnknownHandler, which also serves SocketServer's "LG" handler that acknowledges GE packets.
    /// </summary>
    public class HandlerFactory
    {
        public IHandler GetHandler(Socket client, string action)
        {
            switch (action)
            {
                case "TP":
                case "EP":
                    return new MirrorCastHandler();
                default:
                    return new UnknownHandler();
            }
        }
    }
}
