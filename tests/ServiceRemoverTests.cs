/*
 * Tests run the service remover against a Box whose host keeps one file per installed service in a
 * services folder, and compare the whole output.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    // ConsoleApplication1: deletes services with sc, on a stand-in host's service manager.
    public class ServiceRemoverTests
    {
        /// <summary>
        /// Sorting by name keeps the assertions independent of directory order.
        /// </summary>
        static string[] Installed(Box b) =>
            Directory.GetFiles(Path.Combine(b.Host, "services")).Select(Path.GetFileName).OrderBy(n => n).ToArray();

        static void Install(Box b, params string[] names)
        {
            foreach (var name in names) File.WriteAllText(Path.Combine(b.Host, "services", name), "Running");
        }

        [Fact]
        public void DeletesTheNamedServices()
        {
            using var b = new Box();
            Install(b, "AgentA", "AgentB", "Spooler");
            var r = b.Run("ConsoleApplication1.exe", "AgentA", "AgentB");
            Assert.Equal("RBA START STATUS:\nsuccess\nRBA END STATUS:\nRBA START DATA:\nAll services successfully actioned\nRBA END DATA:\n", r.Out);
            Assert.Equal(new[] { "Spooler" }, Installed(b));

            // Spooler is still deleted even though Missing fails, and only the failed name is
            // reported under a failed status.
            r = b.Run("ConsoleApplication1.exe", "Spooler", "Missing");
            Assert.Equal("RBA START STATUS:\nfailed\nRBA END STATUS:\nRBA START DATA:\nFailed to action service: Missing\nRBA END DATA:\n", r.Out);
            Assert.Empty(Installed(b));
        }

        [Fact]
        public void WithoutArgumentsDeletesTheXcmdServices()
        {
            using var b = new Box();
            // With no arguments, only names containing "Xcmd" with that capitalisation are
            // removed. xcmdlower survives, so the match is case-sensitive.
            Install(b, "XcmdAgent", "OldXcmdHelper", "Spooler", "xcmdlower");
            var r = b.Run("ConsoleApplication1.exe");
            Assert.Contains("success\nRBA END STATUS:", r.Out);
            Assert.Equal(new[] { "Spooler", "xcmdlower" }, Installed(b));

            // A second run finds nothing left to delete and reports not found.
            r = b.Run("ConsoleApplication1.exe");
            Assert.Equal("RBA START STATUS:\nnot found\nRBA END STATUS:\nRBA START DATA:\nNo services found\nRBA END DATA:\n", r.Out);
        }
    }
}
