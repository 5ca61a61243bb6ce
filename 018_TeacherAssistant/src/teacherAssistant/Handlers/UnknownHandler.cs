using System.Net.Sockets;
using System.Text;
using teacherAssistant.Sockets;

namespace teacherAssistant.Handlers
{
    /// <summary>
    /// Answers a command that no handler takes with an error naming it.
    /// </summary>
    public class UnknownHandler : IHandler
    {
        public override void Exec(Socket client, SocketContext data)
        {
            SocketContext socketContext = new SocketContext();
            socketContext.Action = data.Action;
            socketContext.Data = Encoding.UTF8.GetBytes("未知命令：" + data.Action);
            SendError(client, socketContext);
        }
    }
}
