using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using teacherAssistant.Sockets;

namespace teacherAssistant.Handlers {
    public abstract class IHandler {
        public abstract void Exec(Socket client, SocketContext data);

        public void Send(Socket client, SocketContext data) {
            if (data != null && data.Data != null) {
                List<byte[]> arrays = data.toArrays();
                foreach (byte[] item in arrays) {
                    client.Send(item);
                }
            }
        }
        public void SendIos(Socket client, SocketContext data) {
            if (data != null && data.Data != null) {
                List<byte[]> arrays = data.toLongArrays();
                foreach (byte[] item in arrays) {
                    client.Send(item);
                }
            }
        }
        public void SendSuccess(Socket client, SocketContext data) {
            if (data != null && data.Data != null) {
                JObject res = new JObject();
                res.Add("success", "1");
                res.Add("data", "");
                res.Add("msg", "");
                byte[] responseBytes = Encoding.UTF8.GetBytes(res.ToString());
                List<byte> lr = new List<byte>();
                lr.AddRange(Encoding.UTF8.GetBytes(data.Action));
                lr.AddRange(BitConverter.GetBytes(responseBytes.Length)); //4字节数据长度
                lr.AddRange(responseBytes);
                client.Send(lr.ToArray());
                if (data.Action == "WB" || data.Action == "JP" || data.Action == "JM") {
                    Config.server.logger.Info((Config.userInfo?.GetValue("userName") ?? "") + " " + Config.clientIp + " " + data.Action + " " + Encoding.UTF8.GetString(data.Data));
                } else {
                    Config.server.logger.Info((Config.userInfo?.GetValue("userName") ?? "") + " " + Config.clientIp + " " + data.Action + " SUCCESS");
                }
            }
        }
        public void SendError(Socket client, SocketContext data) {
            if (data != null && data.Data != null) {
                JObject res = new JObject();
                res.Add("success", "-1");
                res.Add("data", "");
                res.Add("msg", Encoding.UTF8.GetString(data.Data));
                byte[] responseBytes = Encoding.UTF8.GetBytes(res.ToString());
                List<byte> lr = new List<byte>();
                lr.AddRange(Encoding.UTF8.GetBytes(data.Action));
                lr.AddRange(BitConverter.GetBytes(responseBytes.Length)); //4字节数据长度
                lr.AddRange(responseBytes);
                client.Send(lr.ToArray());
                Config.server.logger.Error((Config.userInfo?.GetValue("userName") ?? "") + " " + Config.clientIp + " " + data.Action + " ERROR");
            }
        }
    }
}
