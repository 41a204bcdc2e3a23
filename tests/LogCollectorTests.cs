/*
 * Runs TestScript.exe in a Box beside .txt logs and checks its per-file error lists, the contents
 * that follow them, the LogReport.html it writes and the /errorsonly switch.
 */
using Xunit;

namespace Tests
{
    // TestScript: collects the *.txt logs that lie beside it.
    public class LogCollectorTests
    {
        [Fact]
        public void ListsErrorLinesThenContents()
        {
            using var b = new Box();
            // The FAILED and Error lines are listed as errors and line one is not; the CRLF
            // endings read as \n after Run.
            b.Write("a.txt", "line one\r\nstep two FAILED here\r\nAn Error occurred\r\n");
            b.Write("b.txt", "all good\r\n");
            var r = b.Run("TestScript.exe");
            Assert.Contains("*** Errors from a.txt ***\nstep two FAILED here\nAn Error occurred\n", r.Out);
            Assert.Contains("*** Errors from b.txt ***\n--no errors--\n", r.Out);
            Assert.DoesNotContain("line one\nstep", r.Out.Substring(0, r.Out.IndexOf("*** Contents")));
            Assert.Contains("*** Contents of " + b.Dir + "/a.txt ***\nline one\nstep two FAILED here", r.Out);
            Assert.Contains("*** Contents of " + b.Dir + "/b.txt ***\nall good", r.Out);
            // The leading backslash makes this a literal file name in the working folder.
            var html = b.Read("\\LogReport.html");
            Assert.StartsWith("<pre>", html);
            Assert.Contains("<hr>", html);
            Assert.Contains("step two FAILED here", html);

            r = b.Run("TestScript.exe", "/errorsonly:on", "/sfc:off");
            Assert.Contains("*** Errors from a.txt ***", r.Out);
            Assert.DoesNotContain("b.txt", r.Out);
            Assert.DoesNotContain("*** Contents", r.Out);
        }

        [Fact]
        public void ErrorsOnlyWithoutErrors()
        {
            using var b = new Box();
            b.Write("b.txt", "all good\r\n");
            // With no errors in any file, errors-only mode says so and still prints the contents.
            var r = b.Run("TestScript.exe", "/errorsonly:on");
            Assert.Contains("RBA START DATA:\nNo errors found.", r.Out);
            Assert.Contains("*** Contents of " + b.Dir + "/b.txt ***\nall good", r.Out);
        }
    }
}
