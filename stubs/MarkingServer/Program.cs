// Stand-in for the marking and exam services: serves data/exam.json on 127.0.0.1 and keeps the
// marks submitted to it in data/marks.json.
using System;
using System.IO;

namespace MarkingServer
{
    internal static class Program
    {
        /// <summary>
        /// MarkingServer [port=8089] [data folder=./data]
        /// </summary>
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8089;
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            var store = new ExamStore(Path.Combine(data, "exam.json"), Path.Combine(data, "marks.json"));
            using (var host = new MarkingHost(store, port, Path.Combine(data, "images")))
            {
                host.Start();
                Console.WriteLine("Marking services at " + host.BaseAddress + " (exam " + store.ExamID + "); Enter stops.");
                Console.ReadLine();
            }
        }
    }
}
