// Stand-in for the Windows service manager behind System.ServiceProcess, with only the members the tools
// call. The installed services are the files of $STANDIN_HOST/services/, each holding its status word.
using System.IO;
using System.Linq;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus { Stopped = 1, Running = 4 }

    public class TimeoutException : SystemException
    {
        public TimeoutException(string message) : base(message) { }
    }

    public class ServiceController
    {
        public ServiceController(string name) { ServiceName = name; }

        public string ServiceName { get; }

        public ServiceControllerStatus Status =>
            (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), File.ReadAllText(Installed()).Trim(), true);

        /// <summary>
        /// Writes Running at once, so the status never passes through StartPending the way a real
        /// service started through the service manager does.
        /// </summary>
        public void Start() { File.WriteAllText(Installed(), "Running"); }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.UtcNow >= end) throw new TimeoutException("Time out has expired and the operation has not been completed.");
                Thread.Sleep(100);
            }
        }

        public static ServiceController[] GetServices() =>
            Directory.GetFiles(Folder()).Select(f => new ServiceController(Path.GetFileName(f))).ToArray();

        static string Folder()
        {
            var host = Environment.GetEnvironmentVariable("STANDIN_HOST");
            if (string.IsNullOrEmpty(host) || !Directory.Exists(Path.Combine(host, "services")))
                throw new InvalidOperationException("Cannot open Service Control Manager: STANDIN_HOST (" + host + ") holds no services folder.");
            return Path.Combine(host, "services");
        }

        string Installed()
        {
            var file = Path.Combine(Folder(), ServiceName);
            if (!File.Exists(file)) throw new InvalidOperationException("Service " + ServiceName + " was not found on computer '.'.");
            return file;
        }
    }
}
