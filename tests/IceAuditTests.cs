using System;
using System.IO;
using Xunit;

namespace Tests
{
    // ICE-AUDIT: the server audit, on a stand-in host with nvspbind64.exe in place.
    public class IceAuditTests
    {
        /// <summary>
        /// Both elements of a NIC share one MAC. NetConnectionID gives the name the audit reports,
        /// and the configuration gives the settings file's values, such as RegDNS False and the two
        /// DNS servers joined by a comma.
        /// </summary>
        const string PublicNic =
            "<Win32_NetworkAdapterConfiguration Description='Intel(R) I350' MACAddress='00:11:22:33:44:55' IPEnabled='True' DHCPEnabled='False' TcpipNetbiosOptions='0' FullDNSRegistrationEnabled='False'>" +
            "<IPAddress>203.0.113.10</IPAddress><DNSServerSearchOrder>203.0.113.5</DNSServerSearchOrder><DNSServerSearchOrder>203.0.113.6</DNSServerSearchOrder>" +
            "<DNSDomainSuffixSearchOrder>intensive.int</DNSDomainSuffixSearchOrder></Win32_NetworkAdapterConfiguration>" +
            "<Win32_NetworkAdapter MACAddress='00:11:22:33:44:55' NetConnectionID='public' NetConnectionStatus='2' />";
        /// <summary>
        /// Lacks DNS servers, a suffix and FullDNSRegistrationEnabled, which the settings file
        /// shows as Not Set, an empty suffix and a lowercase false; NetBios option 0 shows as
        /// Default and is what the audit wants off.
        /// </summary>
        const string ServiceNic =
            "<Win32_NetworkAdapterConfiguration Description='Intel(R) I350 #2' MACAddress='00:11:22:33:44:66' IPEnabled='True' DHCPEnabled='False' TcpipNetbiosOptions='0' />" +
            "<Win32_NetworkAdapter MACAddress='00:11:22:33:44:66' NetConnectionID='servicenet' NetConnectionStatus='2' />";
        /// <summary>
        /// One line per NIC name with its bound components. A ms_tcpip6 binding shows as IPv6 on.
        /// On servicenet, ms_msclient and ms_server are reported as MicroSoftClient and
        /// FilePrintShare to turn off.
        /// </summary>
        const string Bound = "public: ms_tcpip ms_tcpip6 ms_msclient ms_server\nservicenet: ms_tcpip ms_msclient ms_server\n";
        const string Unbound = "public: ms_tcpip ms_tcpip6 ms_msclient ms_server\nservicenet: ms_tcpip\n";

        static Box Server(string nics = PublicNic + ServiceNic, string bindings = Bound, string boot = "20261210083000.000000+000")
        {
            var b = new Box();
            b.Wmi(nics, boot: boot);
            b.HostFile("bindings.txt", bindings);
            // Linked under both C: and c:, which are two different names on this file system.
            b.Place("nvspbind64.exe", "C:\\rs-pkgs\\ice\\nvspbind64.exe");
            b.Place("nvspbind64.exe", "c:\\rs-pkgs\\ice\\nvspbind64.exe");
            return b;
        }

        // Nothing to change: servicenet has NetBios off and neither client nor sharing bound.
        static Box CleanServer(string boot = "20261210083000.000000+000") =>
            Server(PublicNic + ServiceNic.Replace("TcpipNetbiosOptions='0'", "TcpipNetbiosOptions='2'"), Unbound, boot);

        /// <summary>
        /// The result starts at RBA START DATA: and stops before RBA END DATA:, so the status block
        /// is dropped; output missing either marker makes Substring throw and fails the test.
        /// </summary>
        static string Audit(Box b, params string[] args) => Box.Data(b.Run("ICE-AUDIT.exe", args).Out);

        [Fact]
        public void HelpWithoutArgumentsOrWithQuestionMark()
        {
            using var b = Server();
            // Help also shows when /? follows another option, and it exits 0 with no status block.
            foreach (var args in new[] { new string[0], new[] { "/domain:x.int", "/?" } })
            {
                var r = b.Run("ICE-AUDIT.exe", args);
                Assert.Equal(0, r.Code);
                Assert.Contains(" /s:dc;domain;suffix-list Used to set DNS Suffix values", r.Out);
                Assert.DoesNotContain("RBA START STATUS:", r.Out);
            }
        }

        [Fact]
        public void MbuAloneHandsOverToTheMbuProcess()
        {
            using var b = Server();
            var r = b.Run("ICE-AUDIT.exe", "/mbu:true");
            // The tool exits with 777, which arrives as 777 mod 256 = 9 because a Linux exit
            // status keeps only its low eight bits.
            Assert.Equal(777 % 256, r.Code);
            Assert.Contains("RBA START DATA:\nADC Process is now complete, continuing on to MBU Process.", r.Out);
            r = b.Run("ICE-AUDIT.exe", "/mbu:false");
            Assert.Equal(777 % 256, r.Code);
            Assert.Contains("RBA START DATA:\nThe ADC (ICE) Process is now complete, this server is [b]*NOT*[/b] SKU'd for MBU.", r.Out);
        }

        [Fact]
        public void CheckCloneReportsTheCloneFile()
        {
            using var b = Server();
            b.Write("c:\\rs-pkgs\\cloned");
            var r = b.Run("ICE-AUDIT.exe", "/checkClone:on");
            Assert.Equal(0, r.Code);
            // The whole tail is compared: a SUCCESS status block, then a data block that holds
            // only the [VMClone] tag.
            Assert.EndsWith("RBA START STATUS:\n\nSUCCESS\n\nRBA END STATUS:\nRBA START DATA:\n[VMClone]\nRBA END DATA:\n", r.Out);
        }

        [Fact]
        public void NicAuditReportsWhatWillChange()
        {
            // These bindings list servicenet first, so the audit reports that order and plans
            // public,servicenet.
            using var b = Server(bindings: "servicenet: ms_tcpip ms_msclient ms_server\npublic: ms_tcpip ms_tcpip6 ms_msclient ms_server\n");
            // The expected suffix list puts the domain managed.int first and moves
            // dfw.intensive.int ahead of intensive.int; the trailing semicolon of /d adds no empty
            // server.
            var data = Audit(b, "/s:dfw1;managed.int;replace,intensive.int,dfw.intensive.int,sat.intensive.int", "/d:203.0.113.7;203.0.113.8;",
                "/rd:on", "/tn:true", "/domain:intensive.int");
            Assert.Contains("public - will change suffix to managed.int,dfw.intensive.int,intensive.int,sat.intensive.int\n" +
                "public - will change DNS servers to 203.0.113.7,203.0.113.8\npublic will change RegDNS to On\n" +
                "servicenet - will turn NetBios off\nservicenet - will turn FilePrintShare to off\nservicenet - will turn MicroSoftClient to off\n", data);
            Assert.Contains("NIC binding order *is*: servicenet,public\n\nNIC binding order will be set to: public,servicenet\n", data);
            Assert.Contains("A Teamed NIC will be created.", data);
            Assert.DoesNotContain("00:11:22", data);
            // The settings file has a header, then one line per NIC, each followed by a blank
            // line.
            Assert.Equal("NicName;MAC;NetBios;RegDNS;DNSsvr;DNSsuffix;IPv6;FPS;MC\n\n" +
                "public;00:11:22:33:44:55;Default;False;203.0.113.5,203.0.113.6;intensive.int;on;on;on\n\n" +
                "servicenet;00:11:22:33:44:66;Default;false;Not Set;;off;on;on\n\n", b.Read("ice-audit-Current-NIC-settings.txt"));

            // An intensive domain keeps only the region's list and, with /notouch:on, RegDNS off; a NIC already right is not reported.
            data = Audit(b, "/s:dfw1;intensive.int;replace,intensive.int,dfw.intensive.int,sat.intensive.int", "/d:203.0.113.5;203.0.113.6",
                "/rd:on", "/notouch:on", "/domain:intensive.int");
            Assert.Contains("public - will change suffix to dfw.intensive.int,intensive.int,sat.intensive.int\n", data);
            // These /d servers are the ones public already has, so no DNS server change is listed.
            Assert.DoesNotContain("DNS servers", data);
            Assert.DoesNotContain("RegDNS", data);
        }

        [Fact]
        public void DomainIsCheckedWhenPassed()
        {
            using var b = Server();
            var data = Audit(b, "/domain:other.int", "/notouch:on");
            // WMI gives intensive.int, so other.int is reported as a change; with /notouch:on and
            // this other domain, public's RegDNS is to be turned on.
            Assert.Contains("Domain will be set to other.int currently domain is intensive.int", data);
            Assert.Contains("public will change RegDNS to On", data);
            // The domain compare ignores case, so INTENSIVE.int yields no domain line at all.
            Assert.DoesNotContain("Domain", Audit(b, "/domain:INTENSIVE.int"));
            Assert.Contains("No domain passed, no domain checked", Audit(b, "/rd:off"));
        }

        /// <summary>
        /// One message per completion check, printed while the check's file is missing or holds
        /// failure text.
        /// </summary>
        static readonly string[] FileMessages =
        {
            "Windows Updates did not complete.", "Please log in to server so script c:\\rs-pkgs\\ice\\go-loginexec.bat runs.",
            "SQL Inventory had issues", "This server needs to have Perfect Disk installed manually", "TimeZone coud not be configured",
            "Sophos configuration could not be confirmed", "Automation could not confirm hardware health", "ADC was unable-to-set-power-settings",
            "Check DAS driver install. It did not complete successfully.",
        };

        [Fact]
        public void CompletionChecksReadTheirFiles()
        {
            using var b = CleanServer();
            string[] args = { "/checkmsu:on", "/checklss:on", "/adc:on", "/checkpd:on", "/tz:true", "/sav:true", "/hwcheck:on", "/powerchk:true", "/domain:intensive.int", "/sqlsku:", "MS SQL 2012" };
            // Perfect Disk, Sophos, hardware health and DAS fail on the text in their files; the
            // other checks fail because their files do not exist yet.
            b.Write("C:\\rs-pkgs\\PDInstall.txt", "install failed");
            b.Write("c:\\rs-pkgs\\ice\\sophos-check.txt", "not configured");
            b.Write("c:\\rs-pkgs\\ice\\Dell-HW-HealthLog.txt", "FAIL(HW) fan 2");
            b.Write("C:\\rs-pkgs\\DAS_installer.txt", "driver error");
            var data = Audit(b, args);
            foreach (var message in FileMessages) Assert.Contains(message, data);

            // Each file goes at the C: or c: spelling the check reads, since the two are different
            // names here.
            b.Write("c:\\rs-pkgs\\ice\\WindowsUpdate.Complete");
            b.Write("c:\\rs-pkgs\\ice\\go-loginexec.bat.txt");
            b.Write("c:\\rs-pkgs\\ice\\SQLinventory.Complete");
            b.Write("C:\\rs-pkgs\\PDInstall.txt", "Perfectdisk Installed successfully");
            b.Write("c:\\rs-pkgs\\ice\\Set-TimeZone.txt ", "Success");
            b.Write("c:\\rs-pkgs\\ice\\sophos-check.txt", "SOPHOS-OK");
            b.Write("c:\\rs-pkgs\\ice\\Dell-HW-HealthLog.txt", "healthy");
            b.Write("c:\\rs-pkgs\\ice\\power.txt", "Power scheme: High Performance");
            b.Write("C:\\rs-pkgs\\DAS_installer.txt", "SUCCESS");
            data = Audit(b, args);
            foreach (var message in FileMessages) Assert.DoesNotContain(message, data);
            Assert.DoesNotContain(" p-adc ", data);

            b.Write("C:\\rs-pkgs\\portal-init-adc.4242.txt");
            Assert.Contains(" p-adc [/color][/size]", Audit(b, "/adc:on", "/domain:intensive.int", "/ticket:4242"));
        }

        [Fact]
        public void WsusKeyAndWindowsUpdateService()
        {
            using var b = CleanServer();
            const string fail = "The automated WSUS process failed.", start = "Please start the WindowsUpdate-service";
            // No wuauserv file is in the host's services folder, so the audit asks to start the
            // service; with no policy key there is no WSUS failure.
            var data = Audit(b, "/delrswsus:true", "/domain:intensive.int");
            Assert.Contains(start, data);
            Assert.DoesNotContain(fail, data);

            var service = Path.Combine(b.Host, "services", "wuauserv");
            File.WriteAllText(service, "Stopped");
            // Creating the lowercase folder adds the WindowsUpdate policy key to Mono's registry;
            // the audit then reports a WSUS failure and starts the stopped service, whose file
            // ends up reading Running.
            Directory.CreateDirectory(Path.Combine(b.Reg, "LocalMachine", "software", "policies", "microsoft", "windows", "windowsupdate"));
            data = Audit(b, "/delrswsus:true", "/domain:intensive.int");
            Assert.Contains(fail, data);
            Assert.DoesNotContain(start, data);
            Assert.Equal("Running", File.ReadAllText(service));

            // With the policies key gone and the service left Running by the previous run, neither
            // message appears.
            Directory.Delete(Path.Combine(b.Reg, "LocalMachine", "software", "policies"), true);
            data = Audit(b, "/delrswsus:true", "/domain:intensive.int");
            Assert.DoesNotContain(fail, data);
            Assert.DoesNotContain(start, data);
        }

        [Fact]
        public void ScomInstallLogEventAndNimbusProbes()
        {
            using var b = CleanServer();
            string[] args = { "/adc:on", "/scom:true", "/nimbus:true", "/domain:intensive.int" };
            var data = Audit(b, args);
            Assert.Contains("Check SCOM Install, install log does not exist (C:\\rs-pkgs\\SCOM\\InstallSCOMAgent.log).", data);
            Assert.Contains("Nimbus needs to be manually installed", data);

            // Writes the log under both spellings, c: and C:, which are two files here.
            string Log(string text) { b.Write("c:\\rs-pkgs\\SCOM\\InstallSCOMAgent.log", text); return b.Write("C:\\rs-pkgs\\SCOM\\InstallSCOMAgent.log", text); }
            Log("Installer failed");
            Assert.Contains("Check SCOM Install, C:\\rs-pkgs\\SCOM\\InstallSCOMAgent.log does not indicate success.", Audit(b, args));

            Log("SCOM Agent Installer completed successfully");
            // The c: copy of the log is dated one hour back; the event file is then dated before
            // it and, later, after it.
            File.SetLastWriteTimeUtc(Path.Combine(b.Dir, "c:\\rs-pkgs\\SCOM\\InstallSCOMAgent.log"), DateTime.UtcNow.AddHours(-1));
            var evt = Path.Combine(b.Root, "events", "Operations Manager", "1.log");
            Directory.CreateDirectory(Path.GetDirectoryName(evt));
            // An entry of Mono's local event log for Operations Manager, written as lines of name
            // and value and carrying event 21025.
            File.WriteAllText(evt, "InstanceID: 21025\nEntryType: 4\nSource: HealthService\nCategory: 0\nTimeGenerated: 20261210083000000\nReplacementStrings: 1\nchecked in\0");
            File.SetLastWriteTimeUtc(evt, DateTime.UtcNow.AddHours(-2));
            // With the entry file two hours old, older than the log, the event is not counted.
            Assert.Contains("Please check Operations Manager Log.  Event 21025 was not found", Audit(b, args));

            // Dated now, after the log, the event counts and all SCOM messages go; a fake nimbus
            // process then makes the audit report Nimbus running but its probes package missing.
            File.SetLastWriteTimeUtc(evt, DateTime.UtcNow);
            b.Fake("nimbus");
            data = Audit(b, args);
            Assert.DoesNotContain("SCOM", data);
            Assert.Contains("Nimbus is running, *however* the probes are not installed at this time.  Please check for the existence of this file: " +
                "C:\\Program Files\\Nimsoft\\Nimsoft Robot x64\\robot\\pkg\\ready\\ManagedProbes.pkg", data);
        }

        [Fact]
        public void MbuAmongOtherFlagsChecksCvd()
        {
            using var b = CleanServer();
            const string manual = "MBU software will be installed manually; a ticket has been created for the MBU team.";
            Assert.Contains(manual, Audit(b, "/mbu:true", "/domain:intensive.int"));
            // A process named cvd stops the manual-install message, but a [mbu-bad-install] tag on
            // /mbu brings it back even with cvd running.
            b.Fake("cvd");
            Assert.DoesNotContain(manual, Audit(b, "/mbu:true", "/domain:intensive.int"));
            Assert.Contains(manual, Audit(b, "/mbu:true[mbu-bad-install]", "/domain:intensive.int"));
        }

        [Fact]
        public void AdcReportWordingVerdictAndSummary()
        {
            using (var b = Server())
            {
                // Server's NICs still need changes, so /adc:on words each change as manual and the
                // ADC verdict fails.
                var data = Audit(b, "/adc:on", "/tn:true", "/domain:intensive.int");
                Assert.Contains("servicenet - manually turn NetBios off\n", data);
                Assert.Contains("A Teamed NIC needs to be manually created.", data);
                Assert.Contains("Since ADC did not pass please review event logs and clear them.", data);
            }
            // A boot time of 10:30 at an offset of +120 minutes is 08:30 UTC, which the test turns
            // into local time to match LastBoot.
            using (var b = CleanServer("20261210103000.000000+120"))
            {
                var data = Audit(b, "/domain:intensive.int");
                Assert.Contains("No changes will need to be made to this server.\n", data);
                var boot = new DateTime(2026, 12, 10, 8, 30, 0, DateTimeKind.Utc).ToLocalTime().ToString("MM.dd.yyyy HH:mm");
                Assert.Matches(@"\[size=12\]\[color=grey\]LastBoot: " + boot + @" UpMins: \d+ NoRebootPast90min\[/color\]\[/size\]", data);

                b.Write("c:\\rs-pkgs\\cloned");
                data = Audit(b, "/adc:on", "/domain:intensive.int");
                Assert.Contains("ADC Passed – Ready for Customer [VMClone]\n", data);
                Assert.Contains("NoRebootPast90min [VMClone][/color]", data);
                File.Delete(Path.Combine(b.Dir, "c:\\rs-pkgs\\cloned"));

                // With a SQL SKU the summary's fail tag depends on /sl: managed gives
                // CplSQLonlyFail, and intensive gives IntSvrSQLonlyFail.
                data = Audit(b, "/adc:on", "/sl:managed", "/domain:intensive.int", "/sqlsku:", "MS SQL provided");
                Assert.Contains("NoRebootPast90minCplSQLonlyFail[/color]", data);
                data = Audit(b, "/adc:on", "/sl:intensive", "/domain:intensive.int", "/sqlsku:", "MS SQL");
                Assert.Contains("NoRebootPast90minIntSvrSQLonlyFail[/color]", data);
            }
            // Booted ten minutes ago, the uptime may read 9 to 11 to allow for rounding and run
            // time, and no NoRebootPast90min tag follows it.
            using (var b = CleanServer(DateTime.UtcNow.AddMinutes(-10).ToString("yyyyMMddHHmmss") + ".000000+000"))
                Assert.Matches(@"UpMins: (9|10|11)\[/color\]", Audit(b, "/adc:on", "/domain:intensive.int"));
        }
    }
}
