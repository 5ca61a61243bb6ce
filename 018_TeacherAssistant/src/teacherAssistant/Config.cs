using Newtonsoft.Json.Linq;
using teacherAssistant.Sockets;

namespace teacherAssistant
{
    /// <summary>
    /// The classroom device agent's settings and state, set by its start (never shipped; nothing starts the agent):
    /// the platform's sid and the signed-in user's ticket (EduApi's headers), the socket server and the address it
    /// listens on, the connected client of the classroom app and its user, and this room. "" while unset, as the
    /// callers test.
    /// </summary>
    internal static class Config
    {
        public static string sid = "";
        public static string ticket = "";
        public static SocketServer server;
        public static JObject userInfo;
        public static string clientIp = "";
        public static string ip = "";
        public static string socketPort = "";
        public static string schoolId = "";
        public static string roomId = "";
        public static string roomName = "";
    }
}
