using System;
using System.Reflection;
using WindowsServiceHost;
using WindowsServiceHost.SilentUpdate;

namespace ServiceHost.Tests
{
    /// <summary>
    /// Runs inside an AppDomain whose base folder is the program folder the test made, as the service does
    /// in its install folder, with WindowsServiceHost.exe.config as its config file.
    /// </summary>
    public class ServiceRunner : MarshalByRefObject
    {
        class HostedService : TSService
        {
            public void Begin() { OnStart(new string[0]); }
            public void End() { OnStop(); }
        }

        HostedService service;
        readonly SlientUpdateMain update = new SlientUpdateMain();

        public void StartService()
        {
            service = new HostedService();
            service.Begin();
        }

        public void StopService()
        {
            service.End();
        }

        /// <summary>One run of the update timer's check; true when a newer version was offered.</summary>
        public bool CheckForUpdate()
        {
            Call("Start");
            return update.Config != null;
        }

        /// <summary>One run of the copy timer's step.</summary>
        public void CopyIn()
        {
            Call("StartCopy");
        }

        void Call(string name)
        {
            typeof(SlientUpdateMain).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(update, new object[] { null, null });
        }
    }
}
