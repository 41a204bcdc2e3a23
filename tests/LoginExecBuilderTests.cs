/*
 * Runs 005_part.exe against a WMI repository for a Dell or HP server and gives it a model batch.
 * The go-loginexec.bat it writes starts with rem lines listing the detected and passed values.
 * Each model line follows, kept, prefixed with rem, or with its placeholders filled in. Without a
 * usable model file, no batch is written.
 */
using Xunit;

namespace Tests
{
    // 005_part: builds c:\rs-pkgs\ice\go-loginexec.bat from a model file for this server.
    public class LoginExecBuilderTests
    {
        /// <summary>
        /// The last line's ICE_is_register_nic_dns and gstrFirewallInfo become the computed
        /// RegisterDNS and the lowercased firewall; the other lines are kept or commented out
        /// depending on the server.
        /// </summary>
        const string Model = "echo start\r\ncall publicnetteam.bat\r\ncscript disable-toe-on-broadcom-nics.vbs\r\n" +
            "c:\\rs-pkgs\\ice\\icenics.exe /teamhp:on\r\npowershell icewin2012team.ps1\r\nw32tm /resync\r\n" +
            "icenics.exe /6:off\r\nicenics.exe /regdns:ICE_is_register_nic_dns /fw:gstrFirewallInfo\r\n";
        const string Bat = "c:\\rs-pkgs\\ice\\go-loginexec.bat";

        [Fact]
        public void HelpListsTheOptions()
        {
            using var b = new Box();
            b.Wmi();
            foreach (var args in new[] { new string[0], new[] { "/?" } })
            {
                var r = b.Run("005_part.exe", args);
                Assert.Contains(" /model:{filename}  indicate what file will be used as a model", r.Out);
                Assert.Contains(" /notouch:on register DNS determined by domain!=intensive ->On\nRBA END DATA:", r.Out);
            }
        }

        [Fact]
        public void BuildsForADell2012TeamInTheIntensiveDomain()
        {
            using var b = new Box();
            b.Wmi();
            b.Write("model.bat", Model);
            // Traced: /notouch:on with the intensive.int domain turns /rd:on into off, and
            // ASA-5510 is lowercased. The caption's 2012 R2 matches the 2012-R2 entry of /6on-cap,
            // so ChangeIPv6 is False and the /6:off line is commented out.
            var r = b.Run("005_part.exe", "/model:model.bat", "/rd:on", "/tn:true", "/fw:ASA-5510", "/dom:intensive.int", "/6on-cap:2016;2012-R2", "/notouch:on");
            Assert.Contains("Found complete match for CaptionKeySet:2012-r2", r.Out);
            var bat = b.Read(Bat);
            Assert.Matches("^rem .* This batch was written by " + b.Dir + "/005_part.exe as part of RBA-ICE\n", bat);
            Assert.Contains("rem ServerIsHP is:False\nrem ServerIsDell is:True\nrem b2012 is: True\nrem bR720or820 is: True\nrem bNoTouch is: True\n" +
                "rem parameter passed / calculated RegisterDNS is: off\nrem parameter passed Firewall is: asa-5510\n" +
                "rem parameter passed TeamNics is: True\nrem parameter passed Domain is: intensive.int\n" +
                "rem parameter passed DomainMember is: True\nrem parameter [optional] ChangeIPv6 is: False\n" +
                "echo start\nrem call publicnetteam.bat\ncscript disable-toe-on-broadcom-nics.vbs\n" +
                "rem c:\\rs-pkgs\\ice\\icenics.exe /teamhp:on\nrem powershell icewin2012team.ps1\nw32tm /resync\n" +
                "rem icenics.exe /6:off\nicenics.exe /regdns:off /fw:asa-5510\n", bat);
        }

        [Fact]
        public void BuildsForAnHp2008InAWorkgroup()
        {
            using var b = new Box();
            b.Wmi(caption: "Microsoft Windows Server 2008 R2 Enterprise", maker: "HP", model: "ProLiant DL380 G7");
            b.Write("model.bat", Model);
            // With no firewall the placeholder becomes none-provided. The 2008 R2 caption misses
            // /6on-cap:2012, so ChangeIPv6 is True and /6:off stays. In the workgroup,
            // DomainMember is False and w32tm is commented out. The rems stack, four deep on
            // publicnetteam.bat.
            b.Run("005_part.exe", "/model:model.bat", "/rd:on", "/dom:workgroup", "/6on-cap:2012");
            Assert.Contains("rem ServerIsHP is:True\nrem ServerIsDell is:False\nrem b2012 is: False\nrem bR720or820 is: False\n" +
                "rem bNoTouch is: False\nrem parameter passed / calculated RegisterDNS is: on\nrem parameter passed Firewall is: none-provided\n" +
                "rem parameter passed TeamNics is: False\nrem parameter passed Domain is: workgroup\n" +
                "rem parameter passed DomainMember is: False\nrem parameter [optional] ChangeIPv6 is: True\n" +
                "echo start\nrem rem rem rem call publicnetteam.bat\nrem rem cscript disable-toe-on-broadcom-nics.vbs\n" +
                "rem c:\\rs-pkgs\\ice\\icenics.exe /teamhp:on\nrem powershell icewin2012team.ps1\nrem w32tm /resync\n" +
                "icenics.exe /6:off\nicenics.exe /regdns:on /fw:none-provided\n", b.Read(Bat));
        }

        [Fact]
        public void NeedsAModelFile()
        {
            using var b = new Box();
            b.Wmi();
            // Both a missing model file and no /model at all stop the run before any batch is
            // written.
            Assert.Contains("Could not find file missing.bat exiting\nRBA END DATA:", b.Run("005_part.exe", "/model:missing.bat").Out);
            Assert.Contains("FAIL No model file provided, cannot continue", b.Run("005_part.exe", "/rd:on").Out);
            Assert.False(System.IO.File.Exists(System.IO.Path.Combine(b.Dir, Bat)));
        }
    }
}
