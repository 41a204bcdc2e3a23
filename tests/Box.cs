using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// The tools watch the same processes and files: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // One fresh, lowercase temporary folder: tools/ (a copy of bin/, the working folder that stands for C:),
    // reg/ (Mono's registry), host/ (the stand-in Windows host) and events/ (Mono's local event log).
    public sealed class Box : IDisposable
    {
        public static readonly string Repo = FindRepo(AppContext.BaseDirectory);
        public readonly string Root = Path.Combine(Path.GetTempPath(), "rba-" + Guid.NewGuid().ToString("n"));
        public string Dir => Path.Combine(Root, "tools");
        public string Host => Path.Combine(Root, "host");
        public string Reg => Path.Combine(Root, "reg");

        public Box()
        {
            Directory.CreateDirectory(Dir);
            Directory.CreateDirectory(Path.Combine(Host, "services"));
            foreach (var f in Directory.GetFiles(Path.Combine(Repo, "bin")).Where(f => f.EndsWith(".exe") || f.EndsWith(".dll")))
                File.Copy(f, Path.Combine(Dir, Path.GetFileName(f)));
        }

        static string FindRepo(string d) => File.Exists(Path.Combine(d, "RBA-tools.slnx")) ? d : FindRepo(Path.GetDirectoryName(d.TrimEnd('/')));

        // A file of the working folder: "c:\\rs-pkgs\\x.txt" is one literal name there, as under Mono.
        public string Write(string name, string text = "")
        {
            var path = Path.Combine(Dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        // The stand-in host's WMI repository (see the README); NICs as Win32_NetworkAdapterConfiguration
        // and Win32_NetworkAdapter elements.
        public void Wmi(string nics = "", string caption = "Microsoft Windows Server 2012 R2 Standard", string maker = "Dell Inc.",
            string model = "PowerEdge R720", string boot = "20261210083000.000000+000") =>
            HostFile("wmi.xml", $"<cimv2><Win32_OperatingSystem Caption='{caption}' LastBootUpTime='{boot}' />" +
                $"<Win32_ComputerSystem Manufacturer='{maker}' Model='{model}' Domain='intensive.int' />{nics}</cimv2>");

        public void HostFile(string name, string text) => File.WriteAllText(Path.Combine(Host, name), text);

        // A stand-in of stubs/bin at a Windows path of the working folder: the literal name that
        // File.Exists checks and the slash path that Process.Start runs.
        public void Place(string standIn, string windowsPath)
        {
            foreach (var name in new[] { windowsPath, windowsPath.Replace('\\', '/') })
            {
                var path = Path.Combine(Dir, name);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.CreateSymbolicLink(path, Path.Combine(Repo, "stubs", "bin", standIn));
            }
        }

        public static string Data(string output) =>
            output.Substring(output.IndexOf("RBA START DATA:"), output.IndexOf("RBA END DATA:") - output.IndexOf("RBA START DATA:"));

        public string Read(string name) => File.ReadAllText(Path.Combine(Dir, name)).Replace("\r\n", "\n");

        // A key's values.xml as Mono keeps it: key folders are lowercase.
        public string ReadReg(string key) => File.ReadAllText(Path.Combine(Reg, "LocalMachine", key, "values.xml"));

        public (int Code, string Out) Run(string exe, params string[] args)
        {
            var psi = new ProcessStartInfo("mono") { WorkingDirectory = Dir, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.ArgumentList.Add(Path.Combine(Dir, exe));
            foreach (var a in args) psi.ArgumentList.Add(a);
            psi.Environment["MONO_REGISTRY_PATH"] = Reg;
            psi.Environment["LANG"] = "C.UTF-8";
            psi.Environment["STANDIN_HOST"] = Host;
            psi.Environment["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(Root, "events");
            psi.Environment["PATH"] = Path.Combine(Repo, "stubs", "bin") + ":" + Environment.GetEnvironmentVariable("PATH");
            // Mono now and then hangs on its way out (seen once in some hundred runs of a registry write):
            // a run that hangs is killed and tried once more.
            for (var attempt = 1; ; attempt++)
            {
                using var p = Process.Start(psi);
                var output = p.StandardOutput.ReadToEndAsync();
                var err = p.StandardError.ReadToEndAsync();
                if (p.WaitForExit(30000))
                    return (p.ExitCode, (output.Result + err.Result).Replace("\r\n", "\n"));
                p.Kill();
                if (attempt == 2) throw new TimeoutException(exe + " hung twice: " + output.Result + err.Result);
            }
        }

        // A process that Mono lists under this name: a copy of /bin/sleep.
        public Process Fake(string name)
        {
            var path = Path.Combine(Root, name);
            File.Copy("/bin/sleep", path);
            var p = Process.Start(path, "60");
            fakes.Add(p);
            return p;
        }

        readonly System.Collections.Generic.List<Process> fakes = new();

        public void Dispose()
        {
            foreach (var p in fakes) { p.Kill(); p.WaitForExit(); }
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
