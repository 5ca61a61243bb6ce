/*
 * Runs a TCP server that accepts client connections, rebuilds length-prefixed commands from each
 * byte stream, and passes every complete command to a handler chosen by its two-character code.
 * startServer binds to Config.ip and Config.socketPort. A background accept thread stores each
 * client in clients under its remote endpoint and starts one background reader thread for that
 * client. Each frame is a 2-byte UTF-8 command, a 4-byte Int32 length, then that many body bytes;
 * bytes read past a frame carry over to the next pass. On disconnect or error, clearLogin closes
 * the socket, resets the shared Config login fields and logs the user out on the UI thread.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using teacherAssistant.GuideModal;
using teacherAssistant.Handlers;
using teacherAssistant.Utils;
using teacherAssistant.Apis;
using Newtonsoft.Json.Linq;
using TeacherAssistant.Core;

// 伪代码
// 1.创建一个Socketketket
// 2.绑定IP地址和端口
// 3.开启监听
// 4.并从客户端监听连接请求
// 5 开始通信
namespace teacherAssistant.Sockets
{
    class SocketServer
    {

        public Socket watch;
        private Thread workThead;

        /// <summary>
        /// Returns Config.ip; when it is empty, resolves the local host name and caches the first
        /// listed address in Config.ip, so later calls and startServer reuse it.
        /// </summary>
        public string getIp()
        {
            var ip = "";

            if (Config.ip == "")
            {
                var myDns = Dns.GetHostByName(Dns.GetHostName());
                ip = myDns.AddressList[0].ToString();
                Config.ip = ip;
            }
            else
            {
                ip = Config.ip;
            }

            return ip;
        }

        public void startServer()
        {
            // 创建 socket
            watch = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // 绑定 ip 和端口
            IPAddress ipaddress = IPAddress.Parse(Config.ip);
            // Config.socketPort is a string, and int.Parse here is outside the try, so a
            // non-numeric port throws to the caller.
            IPEndPoint endpoint = new IPEndPoint(ipaddress, int.Parse(Config.socketPort));
            try
            {
                watch.Bind(endpoint);
            }
            catch (SocketException e)
            {
                // A failed bind clears any login state and returns before Listen, so no accept
                // thread is started.
                Config.userInfo = null;
                Config.clientIp = "";
                Config.ticket = "";
                MessageBox.Show("异常：" + e.Message);
                logger.Error("startServer异常：" + e.Message);
                return;
            }

            // 设置监听， 同时只能监听一个
            watch.Listen(1);

            workThead = new Thread(() =>
            {
                while (true)
                {
                    Socket client = null;
                    try
                    {

                        client = watch.Accept();
                    }
                    catch (Exception)
                    {
                        // Accept throws once stopServer closes watch, and that ends this loop.
                        break;
                    }

                    // The key is the "address:port" text of the endpoint, the same key clearLogin
                    // uses to find and close the socket.
                    clients.Add(client.RemoteEndPoint.ToString(), client);
                    Thread thread = new Thread((clientConn) =>
                    {
                        Socket socketClient = clientConn as Socket;
                        string clientIp = socketClient.RemoteEndPoint.ToString();
                        //粘包处理
                        List<byte> lastData = new List<byte>();
                        // cmdRes collects the body of the frame being read, lastData keeps bytes
                        // that belong to the next frame, and an empty curCmd means no header has
                        // been parsed yet.
                        List<byte> cmdRes = new List<byte>();

                        string curCmd = "";
                        int curLength = 0;


                        while (true)
                        {
                            try
                            {
                                Console.WriteLine("========================接受请求========================");

                                // Poll waits 10,000,000 microseconds (10 seconds); with no
                                // leftover bytes and nothing to read in that time, the client is
                                // treated as gone. This path calls clearLogin without checking
                                // Config.clientIp.
                                if(lastData.Count == 0 && !(socketClient.Poll(10000000, SelectMode.SelectRead))){
                                    clearLogin(clientIp);
                                    Console.WriteLine("========================已断开连接========================");
                                    break;
                                }

                                Console.WriteLine("========================socket可用========================");
                                byte[] res = null;
                                // Leftover bytes are processed before any new read, so a buffer
                                // holding several frames is split without waiting on the socket.
                                if (lastData.Count > 0)
                                {
                                    res = lastData.ToArray();
                                    lastData.Clear();
                                }
                                else
                                {
                                    res = resMsg(socketClient, clientIp);


                                }
                                if (curCmd != "")
                                {
                                    if (cmdRes.Count + res.Length <= curLength)
                                    {
                                        cmdRes.AddRange(res);
                                    }
                                    else
                                    {
                                        // Example: curLength 100, cmdRes holds 70, and 50 bytes
                                        // arrive; 30 complete the body and 20 go to lastData.
                                        var curRes = curLength - cmdRes.Count;
                                        cmdRes.AddRange(res.Take(curRes));
                                        lastData.AddRange(res.Skip(curRes));
                                    }
                                }
                                else
                                {
                                    // A header split over reads: the next reads complete its 6 bytes.
                                    while (res.Length < 6) res = res.Concat(resMsg(socketClient, clientIp)).ToArray();
                                    // Example: "LG" followed by length bytes that give 10, in a
                                    // 20-byte read; 10 of the 14 body bytes go to cmdRes and the
                                    // last 4 to lastData. BitConverter reads the length in the
                                    // machine's byte order.
                                    curCmd = Encoding.UTF8.GetString(res, 0, 2);
                                    curLength = BitConverter.ToInt32(res, 2);
                                    if (curLength < 0)
                                    {
                                        throw new Exception("数据长度无效：" + curLength);
                                    }
                                    if ((res.Length - 6) < curLength)
                                    {
                                        cmdRes.AddRange(res.Skip(6));
                                    }
                                    else
                                    {
                                        cmdRes.AddRange(res.Skip(6).Take(curLength));
                                        if ((res.Length - 6) > curLength)
                                        {
                                            lastData.AddRange(res.Skip(6 + curLength));
                                        }
                                    }





                                }

                                // For "GE", the "LG" handler's SendSuccess runs on every pass
                                // while that command is current, including passes with a partial
                                // body. The full body is still passed to Exec below.
                                if (curCmd == "GE")
                                {
                                    SocketContext getContext = new SocketContext();
                                    getContext.Action = curCmd;
                                    getContext.Length = curLength;
                                    getContext.Data = cmdRes.ToArray();
                                    handlerFactory.GetHandler(socketClient, "LG").SendSuccess(socketClient, getContext);

                                }



                                // A zero-length frame meets this check right after its header. The
                                // state is reset before Exec, so the next pass starts with a new
                                // header.
                                if (cmdRes.Count == curLength)
                                {
                                    SocketContext socketContext = new SocketContext();
                                    socketContext.Action = curCmd;
                                    socketContext.Length = curLength;
                                    socketContext.Data = cmdRes.ToArray();
                                    curCmd = "";
                                    curLength = 0;
                                    cmdRes.Clear();

                                    handlerFactory.GetHandler(socketClient, socketContext.Action).Exec(socketClient, socketContext);
                                }



                            }
                            catch (SocketException e)
                            {
                                logger.Error("异常1：" + e.Message);
                                // Only the client matching Config.clientIp clears the login on an
                                // error; any other client's thread just ends.
                                if (Config.clientIp != "" && socketClient.RemoteEndPoint.ToString() == Config.clientIp)
                                {
                                    clearLogin(clientIp);
                                }
                                break;
                            }
                            catch (Exception e)
                            {
                                logger.Error("异常2：" + e.Message);
                                if (Config.clientIp != "" && socketClient.RemoteEndPoint.ToString() == Config.clientIp)
                                {
                                    clearLogin(clientIp);
                                }
                                break;
                            }

                        }

                    });
                    thread.IsBackground = true;
                    thread.Start(client);
                }

            });
            workThead.IsBackground = true;
            workThead.Start();

        }

        /// <summary>
        /// Closes and removes the stored socket, ignoring close errors. It then restores the
        /// firewall state, resets the Config login fields, completes the guide, and runs UserLogout
        /// on the UI thread through a blocking Invoke. Everything after the removal runs even when
        /// clientIp is not in clients.
        /// </summary>
        public void clearLogin(string clientIp)
        {
            if (clients != null && clients.ContainsKey(clientIp))
            {
                try
                {
                    clients[clientIp].Close();
                }
                catch (Exception) { }
                clients.Remove(clientIp);
            }
            FireWallHelper.ResumeFirewallStatus();
            logger.Error((Config.userInfo?.GetValue("userName") ?? "") + " " + Config.clientIp + "  断开连接");
            Config.userInfo = null;
            Config.clientIp = "";
            Config.ticket = "";
            GuideManger.CompleteGuide<ConnectWifiForClass>();
            Application.Current.Dispatcher.Invoke(() =>
            {
                MainWindow.mainWindow.UserLogout();
            });

        }

        /// <summary>
        /// Clears the current login, then closes the listener, which makes Accept throw and ends
        /// the accept thread. The catch rethrows any error unchanged.
        /// </summary>
        public void stopServer()
        {
            try
            {

                if (Config.clientIp != "")
                {
                    clearLogin(Config.clientIp);
                }


                if (watch != null)
                {
                    // Closed once: a listening socket is never Connected, so a loop on Connected never closed it.
                    {
                        // Close stops the socket listening, and Dispose releases it.
                        watch?.Close();
                        watch?.Dispose();
                    }

                }
                // Empties the dictionary without closing the sockets it still holds.
                clients.Clear();
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// Makes one Receive into a 2 MiB buffer and returns only the bytes received. Errors are
        /// logged and clear the login when this is the logged-in client, then rethrown as a plain
        /// Exception, so the caller's general catch handles them rather than its SocketException
        /// catch.
        /// </summary>
        public byte[] resMsg(Socket client, string clientIp)
        {

            byte[] result = new byte[1024 * 1024 * 2];

            int length = -1;
            try
            {
                length = client.Receive(result);
            }
            catch (SocketException e)
            {
                logger.Error("异常3" + e.Message);
                if (Config.clientIp != "" && client.RemoteEndPoint.ToString() == Config.clientIp)
                {
                    clearLogin(clientIp);
                }
                throw new Exception(e.Message);
            }
            catch (Exception err)
            {
                logger.Error("异常4" + err.Message);
                if (Config.clientIp != "" && client.RemoteEndPoint.ToString() == Config.clientIp)
                {
                    clearLogin(clientIp);
                }
                throw new Exception(err.Message);
            }
            // A read of nothing: the client has closed the connection.
            if (length == 0) throw new Exception("已断开连接");

            return result.Take(length).ToArray();
        }


        private EduApi eduApi = new EduApi();
        public readonly ILog logger = LogManager.GetLogger("logging");
        /// <summary>
        /// Shared by the accept thread, every reader thread and stopServer.
        /// </summary>
        public Dictionary<string, Socket> clients = new Dictionary<string, Socket>();
        public HandlerFactory handlerFactory = new HandlerFactory();
    }
}
