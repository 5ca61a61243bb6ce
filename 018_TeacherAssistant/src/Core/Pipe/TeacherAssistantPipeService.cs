/*
 * Runs a named-pipe server on a fixed pipe name that carries PipeMessage in both directions. It
 * tracks live client connections in a dictionary keyed by connection Id: an entry is added on
 * connect and removed on disconnect. NamedPipeConnectionList builds a new read-only snapshot on
 * every read, so iterating it is not affected by later connects or disconnects.
 */
using NamedPipeWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Core.Pipe
{
    public class TeacherAssistantPipeService : NamedPipeServer<PipeMessage>
    {
        /// <summary>
        /// 教学助手管道名称
        /// </summary>
        public static readonly string TeacherAssistantPipeName = "TeacherAssistant_ServerPipe";

        /// <summary>
        /// 当前正在连接的通道列表
        /// </summary>
        public ReadOnlyCollection<NamedPipeConnection<PipeMessage, PipeMessage>> NamedPipeConnectionList { get { return NamedPipeConnectionDict.Values.ToList().AsReadOnly(); } }
        /// <summary>
        /// The dictionary is filled only by the connect and disconnect handlers registered in the
        /// constructor.
        /// </summary>
        Dictionary<int, NamedPipeConnection<PipeMessage, PipeMessage>> NamedPipeConnectionDict = null;

        public TeacherAssistantPipeService()
            : base(TeacherAssistantPipeName)
        {
            NamedPipeConnectionDict = new Dictionary<int, NamedPipeConnection<PipeMessage, PipeMessage>>();
            ClientConnected += TeacherAssistantPipeServer_ClientConnected;
            ClientDisconnected += TeacherAssistantPipeServer_ClientDisconnected;
        }



        /// <summary>
        /// Null connections and Ids not in the dictionary are ignored; errors are logged, not
        /// thrown.
        /// </summary>
        void TeacherAssistantPipeServer_ClientDisconnected(NamedPipeConnection<PipeMessage, PipeMessage> connection)
        {
            try
            {
                //从存储中删除
                if (connection != null && NamedPipeConnectionDict.ContainsKey(connection.Id))
                    NamedPipeConnectionDict.Remove(connection.Id);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("关闭进程通道出现异常", ex);
            }
        }


        void TeacherAssistantPipeServer_ClientConnected(NamedPipeConnection<PipeMessage, PipeMessage> connection)
        {

            try
            {
                //存储当前连接的管道
                if (connection != null)
                    NamedPipeConnectionDict[connection.Id] = connection;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("连接进程通道出现异常", ex);
            }
        }
    }
}
