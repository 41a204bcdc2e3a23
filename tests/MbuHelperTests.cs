/*
 * Tests drive the install helper executable through its command-line switches on a Box set up to
 * look like a Windows server, checking the status and data blocks it prints. Each test starts from
 * a fresh Box made by Server. Between runs it changes the host by writing files, creating folders
 * or faking running processes, then reruns the same switch to walk the helper through its
 * outcomes. Status trims the output to the status block, so a result word cannot be matched by
 * text in the data part.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    // 001_part: the MBU (CommVault) install helper, on a stand-in host.
    public class MbuHelperTests
    {
        /// <summary>
        /// Builds a Box whose WMI caption names the operating system. The default 2012 R2 caption
        /// is what sends the firewall test down the netsh advfirewall path; other callers pass
        /// another caption to reach the other branches.
        /// </summary>
        static Box Server(string caption = "Microsoft Windows Server 2012 R2 Standard")
        {
            var b = new Box();
            b.Wmi(caption: caption);
            return b;
        }

        /// <summary>
        /// Keeps only the output before the first "RBA END STATUS:" marker, so a check such as
        /// Contains("FAIL") cannot hit log text or process lists printed later. If the marker is
        /// missing, IndexOf gives -1 and Substring throws, which fails the test.
        /// </summary>
        static string Status(string output) => output.Substring(0, output.IndexOf("RBA END STATUS:"));

        [Fact]
        public void HelpWithoutArgumentsOrWithQuestionMark()
        {
            using var b = Server();
            // Both an empty argument list and /? must print the usage text and no status block at
            // all.
            foreach (var args in new[] { new string[0], new[] { "/?" } })
            {
                var r = b.Run("001_part.exe", args);
                Assert.Contains("/MBUrunChk checks for CVD in task list", r.Out);
                Assert.Contains("/Identity - returns value of computername in CAPs", r.Out);
                Assert.DoesNotContain("RBA START STATUS:", r.Out);
            }
        }

        [Fact]
        public void IdentityIsTheComputerNameInCapitals()
        {
            using var b = Server();
            // The expected name is Environment.MachineName upper-cased, so the output is compared
            // against the real host name, with SUCCESS.ID as the status word.
            var r = b.Run("001_part.exe", "/Identity");
            Assert.Contains("RBA START STATUS:\nSUCCESS.ID\nRBA END STATUS:\nRBA START DATA:\n" + Environment.MachineName.ToUpper() + "\n", r.Out);
        }

        [Fact]
        public void MbuRunCheckLooksForCvd()
        {
            using var b = Server();
            var r = b.Run("001_part.exe", "/MBUrunChk");
            // With no cvd process faked, the status holds FAIL and the data says CVD was not
            // found.
            Assert.Contains("FAIL", Status(r.Out));
            Assert.Contains("Did *NOT* find CVD in list below", r.Out);

            // After cvd is faked, the printed process list includes default and cvd, and the
            // status becomes SUCCESS.
            b.Fake("cvd");
            r = b.Run("001_part.exe", "/MBUrunChk");
            Assert.Contains("RBA START STATUS:\nSUCCESS\n", r.Out);
            Assert.Contains("Found CVD in list below: \ndefault\n", r.Out);
            Assert.Contains("\ncvd\n", r.Out);
        }

        [Fact]
        public void LogCheckReadsTheInstallerLogWhenCvdIsNotRunning()
        {
            using var b = Server();
            // The helper knows two log locations: log1 under the all-users profile and log2 under
            // the program folder.
            var log1 = "C:\\Users\\All Users\\Commvault Systems\\Galaxy\\LogFiles\\GalaxyInstallerLog.txt";
            var log2 = "C:\\Program Files\\CommVault\\Simpana\\Log Files\\GalaxyInstallerLog.txt";
            // With neither log present, the result is FAIL.NO.LOG.
            var r = b.Run("001_part.exe", "/MBUrunChkLogChk");
            Assert.Contains("FAIL.NO.LOG", Status(r.Out));

            // The log holds 400 x's, then MARK, then 272 y's, then the error line. The expected
            // excerpt therefore starts 276 characters before the error text, has the angle
            // brackets removed, and stops after the code number and a space, so "tail" is dropped.
            b.Write(log1, new string('x', 400) + "MARK" + new string('y', 272) + "<Error> code 4294967295 tail");
            r = b.Run("001_part.exe", "/MBUrunChkLogChk");
            Assert.Contains("FAIL.LOG.HAS.ERR", Status(r.Out));
            Assert.Contains("Log file: " + log1 + " contained this error: \nMARK" + new string('y', 272) + "Error code 4294967295 \n", r.Out);

            // Once log2 exists alongside log1, the report names log2. The CRLF breaks inside the
            // known message are removed, joining it onto one line.
            b.Write(log2, "Setup failed to verify connectivity\r\n with the specified CommServe\r\n");
            r = b.Run("001_part.exe", "/MBUrunChkLogChk");
            Assert.Contains("FAIL.LOG.HAS.ERR", Status(r.Out));
            Assert.Contains(log2 + " contained this error: \nSetup failed to verify connectivity with the specified CommServe", r.Out);

            // log1 still holds an error, yet a clean log2 gives FAIL.LOG.NO.ERR, so log1 is not
            // reported once log2 exists.
            b.Write(log2, "all went well");
            r = b.Run("001_part.exe", "/MBUrunChkLogChk");
            Assert.Contains("FAIL.LOG.NO.ERR", Status(r.Out));
            Assert.Contains("Found CV log " + log2 + " but did not find a known error in it.", r.Out);

            // With cvd running, the result is SUCCESS.CVD even though the logs are unchanged.
            b.Fake("cvd");
            r = b.Run("001_part.exe", "/MBUrunChkLogChk");
            Assert.Contains("SUCCESS.CVD", Status(r.Out));
        }

        [Fact]
        public void FileCreateWritesCvInstallXml()
        {
            using var b = Server();
            // Carets escape the angle brackets as on a cmd.exe line, and asterisks are turned into
            // double quotes. The rebuilt XML is written with a trailing newline to
            // c:\rs-pkgs\cvinstall.xml.
            var r = b.Run("001_part.exe", "/FileCreate^<CVInstallManager_ClientSetup^>^<Organization clientName=*vm1* /^>^</CVInstallManager_ClientSetup^>");
            Assert.Contains("RBA START STATUS:\nSUCCESS\n", r.Out);
            Assert.Equal("<CVInstallManager_ClientSetup><Organization clientName=\"vm1\" /></CVInstallManager_ClientSetup>\n", b.Read("c:\\rs-pkgs\\cvinstall.xml"));

            // Unbalanced tags give FAIL.XML and echo the content back. This 10-character input
            // gets FAIL.XML rather than FAIL.PARAM, so validity is judged before length.
            r = b.Run("001_part.exe", "/FileCreate<a><b></a>");
            Assert.Contains("FAIL.XML", Status(r.Out));
            Assert.Contains("Invalid XML passed:\n<a><b></a>", r.Out);

            // Well-formed content under 30 characters, here 4, gives FAIL.PARAM.
            r = b.Run("001_part.exe", "/FileCreate<a/>");
            Assert.Contains("FAIL.PARAM", Status(r.Out));
            Assert.Contains("Contents < 30 chars", r.Out);
        }

        [Fact]
        public void VersionCheckLooksForTheInstallerFolder()
        {
            using var b = Server();
            // Windows paths are laid out beneath b.Dir. Version 9.0 is found by its v9.0 folder
            // alone.
            Directory.CreateDirectory(Path.Combine(b.Dir, "C:\\rs-pkgs\\CommVault\\v9.0"));
            var r = b.Run("001_part.exe", "/VerChk:9.0");
            Assert.Contains("RBA START STATUS:\nSUCCESS\n", r.Out);
            Assert.Contains("Found C:\\rs-pkgs\\CommVault\\v9.0\n", r.Out);

            // For 10.0 the helper expects a WinX64 subfolder, so the expected layout depends on
            // the version.
            r = b.Run("001_part.exe", "/VerChk:10.0");
            Assert.Contains("RBA START STATUS:\nFAIL\n", r.Out);
            Assert.Contains("Could *NOT* find C:\\rs-pkgs\\CommVault\\v10.0\\WinX64\\\n", r.Out);
        }

        [Fact]
        public void RunInstallStartsTheInstaller()
        {
            using var b = Server();
            // A missing version folder gives FAIL.FILES. Once the folder is created, the next
            // missing item reported is cvinstall.xml.
            var r = b.Run("001_part.exe", "/runInstall:9.0");
            Assert.Contains("FAIL.FILES", Status(r.Out));
            Assert.Contains("Could *NOT* find:  C:\\rs-pkgs\\CommVault\\v9.0\n", r.Out);

            Directory.CreateDirectory(Path.Combine(b.Dir, "C:\\rs-pkgs\\CommVault\\v9.0"));
            r = b.Run("001_part.exe", "/runInstall:9.0");
            Assert.Contains("Could *NOT* find:  c:\\rs-pkgs\\cvinstall.xml\n", r.Out);

            b.Write("c:\\rs-pkgs\\cvinstall.xml", "<CVInstallManager_ClientSetup />");
            // With the folder, the XML and QInstaller.exe all present, 9.0 runs QInstaller.exe
            // with /setup /play and the XML path. The placed program records its arguments in
            // 001_part.exe.txt.
            b.Place("QInstaller.exe", "C:\\rs-pkgs\\CommVault\\v9.0\\QInstaller.exe");
            r = b.Run("001_part.exe", "/runInstall:9.0");
            Assert.Contains("About to run C:\\rs-pkgs\\CommVault\\v9.0\\QInstaller.exe /setup /play c:\\rs-pkgs\\cvinstall.xml  /info", r.Out);
            Assert.Contains("QInstaller stand-in: asked to install with the arguments: /setup /play", b.Read("001_part.exe.txt"));

            // For 10.0 the helper writes MBU-install.bat in b.Dir and runs that instead of the
            // installer. The batch file appends its start time to a .txt beside itself, then waits
            // on WinX64\Setup.exe /silent /play.
            Directory.CreateDirectory(Path.Combine(b.Dir, "C:\\rs-pkgs\\CommVault\\v10.0\\WinX64\\"));
            r = b.Run("001_part.exe", "/runInstall:10.0");
            var bat = Path.Combine(b.Dir, "MBU-install.bat");
            Assert.Equal("echo " + bat + " started %date% %time% >>" + bat + ".txt\n" +
                "start /wait C:\\rs-pkgs\\CommVault\\v10.0\\WinX64\\Setup.exe /silent /play c:\\rs-pkgs\\cvinstall.xml\n", b.Read("MBU-install.bat"));
            Assert.Contains("About to run " + bat, b.Read("001_part.exe.txt"));
        }

        [Fact]
        public void AddFirewallRuleByOsVersion()
        {
            // A 2016 caption is not a handled version, so the result is FAIL.OS.
            using (var b = Server("Microsoft Windows Server 2016 Standard"))
            {
                b.HostFile("firewall.txt", "Enable\n");
                Assert.Contains("FAIL.OS", Status(b.Run("001_part.exe", "/AddFWchk").Out));
            }
            using (var b = Server())
            {
                // firewall.txt on the host holds the firewall state and the commands run against
                // it. With Disable, the file is left untouched and the result is SUCCESS.NoFW.
                b.HostFile("firewall.txt", "Disable\n");
                var r = b.Run("001_part.exe", "/AddFWchk");
                Assert.Contains("SUCCESS.NoFW", Status(r.Out));
                Assert.Equal("Disable\n", File.ReadAllText(Path.Combine(b.Host, "firewall.txt")));

                // On 2012 R2 with Enable, the helper turns the firewall off through netsh
                // advfirewall. The recorded commands then show an allow rule for cvd.exe added
                // after the state line.
                b.HostFile("firewall.txt", "Enable\n");
                r = b.Run("001_part.exe", "/AddFWchk");
                Assert.Contains("RBA START STATUS:\nSUCCESS\n", r.Out);
                Assert.Contains("About to run netsh advfirewall set currentprofile state off", r.Out);
                var state = File.ReadAllText(Path.Combine(b.Host, "firewall.txt"));
                Assert.StartsWith("Enable\nadvfirewall firewall add rule name=CommVault - Commvault - cvd.exe dir=in action=allow", state);
            }
            using (var b = Server("Microsoft(R) Windows(R) Server 2003 Standard Edition"))
            {
                // On 2003 the older netsh firewall opmode commands disable and then re-enable the
                // firewall, and cvd.exe is added as an allowed program.
                b.HostFile("firewall.txt", "Enable\n");
                var r = b.Run("001_part.exe", "/AddFWchk");
                Assert.Contains("RBA START STATUS:\nSUCCESS\n", r.Out);
                Assert.Contains("About to run netsh firewall set opmode disable", r.Out);
                Assert.Contains("About to run netsh firewall set opmode enable", r.Out);
                Assert.StartsWith("Enable\nfirewall set allowedprogram C:\\Program Files\\CommVault\\Simpana\\Base\\cvd.exe", File.ReadAllText(Path.Combine(b.Host, "firewall.txt")));
            }
        }

        [Fact]
        public void SqlCheckNeedsTheSkuTheInventoryAndSqlservr()
        {
            using var b = Server();
            // The full SKU string is required: ManagedBackupAgent alone gives FAIL.SKU even with
            // no process and no inventory file, so the SKU is judged first.
            const string sku = "/SQLcheck:ManagedBackupAgent+MSSQLAgent-CommVault";
            var r = b.Run("001_part.exe", "/SQLcheck:ManagedBackupAgent");
            Assert.Contains("FAIL.SKU", Status(r.Out));

            // With sqlservr running but no inventory file, the failure names only the missing file
            // and not the process.
            b.Fake("sqlservr");
            r = b.Run("001_part.exe", sku);
            Assert.Contains("FAIL.SQL", Status(r.Out));
            Assert.Contains("file C:\\rs-pkgs\\ice\\SQLinventory.Complete was not found.\n", r.Out);
            Assert.DoesNotContain("Process SQLSERVR was not found", r.Out);

            // The marker file and the sqlservr process together give SUCCESS.SQL.
            b.Write("C:\\rs-pkgs\\ice\\SQLinventory.Complete");
            r = b.Run("001_part.exe", sku);
            Assert.Contains("SUCCESS.SQL", Status(r.Out));
            Assert.Contains("Found file:C:\\rs-pkgs\\ice\\SQLinventory.Complete and process: sqlservr", r.Out);
        }
    }
}
