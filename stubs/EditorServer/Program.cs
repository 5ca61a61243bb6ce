// Stand-in for the courseware editor's back end (netbk/*): serves data/editor.json on 127.0.0.1.
using System;
using System.IO;

namespace EditorServer
{
    internal static class Program
    {
        /// <summary>
        /// EditorServer [port=8092] [data folder=./data]
        /// </summary>
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8092;
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            using (var host = new EditorHost(EditorStore.Load(Path.Combine(data, "editor.json")), port))
            {
                host.Start();
                Console.WriteLine("Editor back end at " + host.BaseAddress + "; Enter stops.");
                if (Console.ReadLine() == null)
                {
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
                }
            }
        }
    }
}
