/*
 * Handles a socket command by its Action: on "EP" it stops playback through the shared VlcHelper
 * instance. Any exception is reported back to the same client through SendError.
 */
using System;
using System.Net.Sockets;
using System.Text;
using teacherAssistant.Sockets;
using teacherAssistant.Utils;
namespace teacherAssistant.Handlers
{
    public class MirrorCastHandler : IHandler
    {
        public void Func()
        {

        }

        public override void Exec(Socket client, SocketContext data)
        {

            try
            {
                if (data.Action == "TP")
                {
                }
                else if (data.Action == "EP")
                {
                    VlcHelper.Instance.Stop();
                }


            }
            catch (Exception e)
            {
                // The error reply reuses the request's Action and carries the exception message as
                // UTF-8 bytes in Data.
                SocketContext socketContext = new SocketContext();
                socketContext.Action = data.Action;
                socketContext.Data = Encoding.UTF8.GetBytes(e.Message);
                SendError(client, socketContext);
            }
        }
    }
}
