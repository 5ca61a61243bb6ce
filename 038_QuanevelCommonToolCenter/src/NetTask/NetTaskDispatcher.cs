/*
 * Holds one process-wide WPF Dispatcher behind a lazily created, double-checked singleton. When a
 * WPF Application exists, the getter fills an empty field from Application.Current.Dispatcher.
 * When none exists, it returns only what was set by hand, which may be null. SetDispatcher writes
 * through Instance, so calling it on any object changes the shared value.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;


namespace Quanevel.Common.NetTask
{
    public class NetTaskDispatcher
    {

        #region  创建单例

        static NetTaskDispatcher instance = null;
        static object objlock = new object();

        /// <summary>
        /// 创建单例
        /// </summary>
        public static NetTaskDispatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objlock)
                    {
                        if (instance == null)
                        {
                            instance = new NetTaskDispatcher();
                        }
                    }
                }
                return instance;
            }
        }

        #endregion

        private Dispatcher _Dispatcher;

        public Dispatcher Dispatcher
        {
            get
            {
                // Without an Application the stored value is returned as is, and the application
                // dispatcher is never looked up.
                if (!HasApplication())
                {
                    return _Dispatcher;
                }

                if (_Dispatcher == null)
                {
                    _Dispatcher = ApplicationDispatcher();
                }

                return _Dispatcher;
            }
            set
            {
                _Dispatcher = value;
            }
        }

        /// <summary>
        /// Application is read only once PresentationFramework is loaded: a process without it (a service,
        /// or Mono, which has no WPF) has no Application and must not load that assembly.
        /// </summary>
        static bool HasApplication()
        {
            // The && short-circuits, so ApplicationDispatcher runs only when PresentationFramework
            // is already loaded in the domain.
            return AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "PresentationFramework") && ApplicationDispatcher() != null;
        }

        /// <summary>
        /// NoInlining keeps the Application reference in this method's own body, so compiling its
        /// callers does not pull in PresentationFramework.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Dispatcher ApplicationDispatcher()
        {
            return Application.Current == null ? null : Application.Current.Dispatcher;
        }

        public void SetDispatcher(Dispatcher d)
        {
            Instance.Dispatcher=d;
        }

    }
}
