/*
 * Entry point that hands a TSService to the Windows service control manager.
 */
namespace WindowsServiceHost
{
   static class Program
    {
       static void Main()
        {
            System.ServiceProcess.ServiceBase.Run(new TSService());
        }
    }
}
