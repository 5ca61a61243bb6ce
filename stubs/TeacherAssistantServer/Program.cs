// Stand-in for the platform back end of TeacherAssistant (018): serves data/platform.json on
// 127.0.0.1 (login, licence check, platform parameters, textbooks, classes).
using System;
using System.IO;

namespace TeacherAssistantServer
{
    internal static class Program
    {
        /// <summary>
        /// TeacherAssistantServer [port=8091] [data folder=./data]
        /// </summary>
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8091;
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            var store = PlatformStore.Load(Path.Combine(data, "platform.json"));
            using (var host = new PlatformHost(store, port))
            {
                host.Start();
                Console.WriteLine("TeacherAssistant platform at " + host.BaseAddress + "; Enter stops.");
                if (Console.ReadLine() == null)
                {
                    // No console input (started in the background): serve until killed.
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
                }
            }
        }
    }
}
