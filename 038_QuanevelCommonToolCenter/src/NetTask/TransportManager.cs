/*
 * Generic manager that keeps a list of network tasks and raises Added, Removed and Ended for
 * listeners. T2 is the concrete manager type, and each closed generic type gets its own static
 * instance. Add hooks each task's StateChanged and Canceled events. A canceled task removes
 * itself, while an ended task only raises Ended and stays listed until ClearEnded or Remove. List
 * edits happen under lockObj. Add and Remove raise their events outside that lock, but ClearEnded
 * and Clear raise Removed while still holding it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Quanevel.Common.NetTask
{
    public class TransportManager<T, T2> where T : INetTask where T2 : new()
    {
        #region  创建单例

        static T2 instance = new T2();

        /// <summary>
        /// 创建单例
        /// </summary>
        public static T2 Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion


        public event EventHandler BeginAddBatchUploads;
        public event EventHandler EndAddBatchUploads;

        //任务结束后
        public event Action<INetTask> Ended;

        //任务开始工作后
        public event Action<INetTask> Added;
        //任务移除
        public event Action<INetTask> Removed;

        protected List<T> taskList = new List<T>();
        protected object lockObj = new object();
        protected List<T> AutotaskList = new List<T>();

        public ReadOnlyCollection<T> TaskList
        {
            // This is a read-only wrapper over the live list, not a copy, so it shows later adds
            // and removes.
            get { return taskList.AsReadOnly(); }
        }


        public void Remove(int index)
        {
            Remove(taskList[index]);
        }

        public void Remove(T task)
        {
            if (task.State != TaskState.Ended || task.State != TaskState.Paused)
            {
                task.Pause();
            }

            lock (lockObj)
            {
                task.Canceled -= task_Canceled;
                task.StateChanged -= task_StateChanged;

                taskList.Remove(task);
            }

            OnRemoved(task);
        }

        public void ClearEnded()
        {
            lock (lockObj)
            {
                //清楚下载完毕的任务
                for (int i = taskList.Count - 1; i >= 0; i--)
                {
                    if (taskList[i].State == TaskState.Ended)
                    {
                        T t = taskList[i];
                        taskList.RemoveAt(i);
                        OnRemoved(t);
                    }
                }
            }
        }

        public void Clear()
        {
            lock (lockObj)
            {
                for (int i = taskList.Count - 1; i >= 0; i--)
                {
                    T t = taskList[i];
                    // Remove takes lockObj again on the same thread, which Monitor allows. Unlike
                    // ClearEnded, this path also unhooks the task's events.
                    Remove(t);
                }
            }
        }

        public void PauseAll()
        {
            lock (lockObj)
            {
                for (int i = 0; i < taskList.Count; i++)
                {
                    if (taskList[i].State != TaskState.Ended && taskList[i].State != TaskState.Paused)
                    {
                        taskList[i].Pause();
                    }
                }
            }
        }

        public void StartAll()
        {
            lock (lockObj)
            {
                for (int i = 0; i < taskList.Count; i++)
                {
                    if (taskList[i].State != TaskState.Ended && taskList[i].State != TaskState.Working)
                    {
                        taskList[i].Start();
                    }
                }
            }
        }


        public T Add(T task, bool autoStart)
        {
            // Handlers are attached before the task is listed or started, so state changes raised
            // by Start are seen.
            task.StateChanged += task_StateChanged;
            task.Canceled += task_Canceled;

            lock (lockObj)
            {
                taskList.Add(task);
            }

            OnAdded(task);

            if (autoStart)
            {
                task.Start();
            }

            return task;
        }

        private void task_Canceled(INetTask obj)
        {
            // The cast holds because only tasks added through Add carry this handler.
            Remove((T)obj);
        }

        private void task_StateChanged(INetTask arg1, TaskState state)
        {
            if (state == TaskState.Ended)
            {
                OnEnded((T)arg1);
            }
        }


        protected virtual void OnEnded(T d)
        {
            if (Ended != null)
            {
                Ended(d);
            }
        }

        protected virtual void OnAdded(T d)
        {
            if (Added != null)
            {
                Added(d);
            }
        }

        protected virtual void OnRemoved(T d)
        {
            if (Removed != null)
            {
                Removed(d);
            }
        }

    }
}
