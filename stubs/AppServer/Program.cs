// Starts the app server stand-in: AppServer.exe PORT USER=PASSWORD...
using System;
using System.ServiceModel;
using System.Threading;
using KactusAppServer.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        /// <summary>
        /// Hosts AppServerService at net.tcp://localhost:PORT/ until the process is killed.
        /// </summary>
        public static void Main(string[] args)
        {
            for (int i = 1; i < args.Length; i++)
            {
                string[] pair = args[i].Split(new[] { '=' }, 2);
                AppServerService.Users[pair[0]] = pair[1];
            }
            Start(args[0]);
            Console.WriteLine("AppServer stand-in listening on net.tcp://localhost:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Opens a ServiceHost for AppServerService at net.tcp://localhost:port/.
        /// </summary>
        public static ServiceHost Start(string port)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IAppServerWcf), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/");
            host.Open();
            return host;
        }
    }
}
