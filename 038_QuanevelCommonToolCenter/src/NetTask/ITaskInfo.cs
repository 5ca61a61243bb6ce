/*
 * Task descriptions name their type, build their network task, and handle completion.
 */
namespace Quanevel.Common.NetTask
{
    public interface ITaskInfo
    {
        void Completed();
        string TypeName { get; }
        INetTask CreateTask();
    }
}
