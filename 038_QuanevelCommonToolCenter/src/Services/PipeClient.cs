/*
 * Sends one-shot requests to another process over named pipes through NamedPipeWrapper and blocks
 * until a reply arrives or a timeout passes. Each send opens a fresh client with reconnection off,
 * waits up to 60 seconds to connect, pushes the message, then waits up to 60 seconds for the reply
 * handler to stop the client. The PipeMessage overloads count a send as delivered only when a
 * reply with the same Id comes back without an error flag; the plain-string overload accepts any
 * reply.
 */
using NamedPipeWrapper;
using System;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.ToolCenter.Services
{
    public static class PipeClient
    {
        public static bool CanConnect(string pipeName)
        {
            try
            {
                return NamedPipeClientHelper.CanConnectPipe(pipeName);
            }
            catch (Exception ex)
            {
                // Any error while probing the pipe is logged and treated as not connectable.
                Log.Error("通道是否连接出错",ex);
                return false;
            }
        }

        public static bool PushMessage(string pipeName, PipeMessage msg, Action<PipeMessage> callback = null)
        {

            var client = new NamedPipeClient<PipeMessage>(pipeName);
            client.AutoReconnect = false;
            client.Start();
            // 1 * 1000 * 60 ms is 60 seconds.
            client.WaitForConnection(1 * 1000 * 60);
            if (client.IsConnected)
            {
                bool hasPost = false;
                client.ServerMessage += (s, e) =>
                {
                    // Replies with other Ids are ignored, and the wait goes on.
                    if (e.Id == msg.Id)
                    {

                        hasPost = !e.IsError;
                        if (callback != null)
                        {
                            callback(e);
                        }
                        // Stopping the client ends the WaitForDisconnection below early; without a
                        // matching reply the call blocks for the full 60 seconds and returns
                        // false.
                        client.Stop();
                    }
                };
                client.PushMessage(msg);
                Log.Info(string.Format("通道:{0},消息发送中", pipeName));
                client.WaitForDisconnection(1 * 1000 * 60);
                return hasPost;
            }
            else
            {
                // No connection came within the wait, so the client is shut down and false is
                // returned.
                client.Stop();
            }
            return false;
        }


        public static bool PushMessage(string pipeName, string id, string msg = "", Action<PipeMessage> callback = null)
        {
            var pipeMessage = new PipeMessage()
            {
                Id = id,
                Message = msg
            };
            return PushMessage(pipeName, pipeMessage,callback);
        }
        public static bool PushMessage(string pipeName, string msg = "", Action<string> callback = null)
        {
            var client = new NamedPipeClient<string>(pipeName);
            client.AutoReconnect = false;
            client.Start();
            client.WaitForConnection(1 * 1000 * 60);
            if (client.IsConnected)
            {
                bool hasPost = false;
                client.ServerMessage += (s, e) =>
                {
                    // No Id check here: the first reply of any content counts as success.
                    hasPost = true;
                    if (callback != null)
                    {
                        callback(e);
                    }
                    client.Stop();
                };
                client.PushMessage(msg);
                Log.Info(string.Format("通道:{0},消息发送收", pipeName));
                client.WaitForDisconnection(1 * 1000 * 60);
                return hasPost;
            }
            else
            {
                client.Stop();
            }
            return false;
        }
    }
}
