/*
 * Audits a Windows server after a build. It reads the command-line switches into local flags, then
 * checks WMI, marker files, running processes, the event log and an external binding tool, and
 * prints a status report between RBA START and RBA END markers for a calling process to parse.
 * Main does all the work in one pass and keeps all state in its own locals; the static helpers
 * take their inputs as arguments and return strings or booleans. Switches are parsed before the
 * adapter loop because the desired DNS suffixes, DNS servers and RegDNS value used in the
 * per-adapter comparisons come from them. Each mismatch is appended to sReportSplitter as a
 * CRLF-terminated line; adapter lines are prefixed with "MAC;" so repeats can be dropped, and that
 * prefix is stripped only after all lines are in. Most steps also append a timestamped line to a
 * log beside the executable, and the current adapter settings go to a separate file at the end.
 */
using System;
using System.IO;
using System.Management;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.ServiceProcess;


namespace ICE_Audit
{
    /// <summary>
    /// Has no instance state: Main holds every flag and report string as locals, and the static
    /// helpers below receive what they need as arguments.
    /// </summary>
    class Program
    {
     
        /// <summary>
        /// Can end the process early through Environment.Exit: with exit code 0 when there are no
        /// arguments, when "/?" is seen, or when clone-only mode finds the clone marker; and with
        /// 777 when the only argument carries "/mbu:". Otherwise it runs to the end and prints the
        /// full report.
        /// </summary>
        static void Main(string[] args)
        {
            
            // Filled after the adapter loop by DetermineCurrentNICbindingOrder as a
            // comma-separated list of adapter names with spaces removed, then compared with the
            // desired binding list held by myNetworkAdaptersOnServer.
            string sCurrentNrBoundNicsNpNames;
            
            string sWmiOutput="";
            string sDNSserverWmiOutput = "";
            string sDNSserverList = "";
            // Limits the audit to adapter configurations with IP enabled; adapters without IP
            // never enter the per-adapter loop and never appear in either report.
            ManagementObjectSearcher oMoSearcher = new
           ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration" +
           " Where IPenabled = 'True'");
            
            // The collection is obtained here but enumerated only in the adapter loop, after all
            // switches have been parsed and the marker-file checks have run.
            ManagementObjectCollection oNIC_CollWmiOutput = oMoSearcher.Get();
            
            string[] sWMIDNSserverCollection;
            string sOutputInArrayFormat = "";
            
            string[] sDNSsuffixListOnServer;
            string sDNSsuffixString = "";
         
            // Any configuration whose MacAddress string equals this exactly is skipped in the
            // adapter loop. The comparison is an ordinal string test, so it depends on the letter
            // case and colon format that WMI returns.
            string sMACusedForNicTeam = "20:41:53:59:4E:FF";
           
            bool bUseNicForReport = false;
            
           
            string sDNSsuffixList = "";
            
            string sDNSserversList = "";
            
            
            
            // Kept as the text "true" or "false" rather than a bool because it is compared through
            // CompareTwoStrings with the ToString of the WMI boolean ("True"/"False"); that
            // comparison ignores case, so "true" matches "True".
            String sRegDNSsetting = "false";
            
            
            
            string sAdvancedNICoutput = "";
            bool bIpv6OSsupported = true;
                                          
             bool bIsWin2012 = false;
             bool bTeamedNIC1 = false;
           
            // Element 0 of GetCommandLineArgs is the program path, so both output files are
            // written beside the executable rather than in the working directory.
            string nicoutput = Environment.GetCommandLineArgs()[0];
            
            // The log name keeps the full program name plus ".txt", for example
            // "C:\x\ICEAUDIT.exe" gives "C:\x\ICEAUDIT.exe.txt". WriteToFile uses the same
            // expression when it logs a delete failure.
            string sLogFile2 = nicoutput + ".txt";
            // The whole path is lowercased before ".exe" is replaced, so "C:\x\ICEAUDIT.exe"
            // becomes "c:\x\iceaudit-Current-NIC-settings.txt"; the replace has to come after
            // ToLower because it only matches the lowercase ".exe".
            string sNicFile = nicoutput.ToLower().Replace(".exe", "-Current-NIC-settings.txt");

            
            
            //Fn args
            
            string sIntensiveDNSsuffixList = "";
            // Stays empty unless /d: supplies at least one character other than semicolons; in the
            // adapter loop, a value shorter than six characters counts as "not provided" and
            // suppresses the DNS-server comparison.
            string sDNSserverInputList = "";

            string sDomain = "";
            // Becomes true only when the text after "/domain:" is longer than three characters;
            // without it no domain comparison is made and the report says no domain was passed.
            bool bDomainInputProvided = false;
            bool bGetCurrentDomain = false;
            bool bDebug = false;
            bool bRunfromADC = false;
            string sADCticketNumber = "";

            bool bIsIntensive = false;
            bool bIsManaged = false;
            string sPortalFilePath = "";
            bool bPortalFileFound = false;

            //Flags
            bool bServerHasTeamNic = false;
            bool bCDEsqlProvided = false;
            string sSQLskuToBeInstalled = "";
            // The marker file is only looked for when /sqlsku: yields a SKU containing "sql" and
            // ADC mode is on; if the file is absent, sSQLstatus is added to the report.
            string sSQLfileToCheck = "c:\\rs-pkgs\\ice\\SQLinventory.Complete";
            string sSQLstatus = "SQL Inventory had issues (See 'SW Inventory:' in the next ticket update).";
            // The two flags are appended to sErrorCodes, and so to the summary line, only when
            // sSQLstatus is the sole remaining report content for an intensive or managed server.
            string sDudIntensiveFlag ="IntSvrSQLonlyFail";
            string sDudManagedFlag = "CplSQLonlyFail";
            
            
            bool bHasDAS = false;
            bool bHasSAN = false;
            string sScomCheckReport = "";
            string sNimbusCheckReport = "";
            

            
            string sWinUpdate = "c:\\rs-pkgs\\ice\\WindowsUpdate.Complete";
            string sFailedWindowsUpdate = " Windows Updates did not complete.   Please apply manually.  Blocker logged in c:\\rs-pkgs\\ice\\wupdate.vbs.txt, c:\\rs-pkgs\\ice\\wupdate_updateautologin.txt";
            string sLoginScript = "c:\\rs-pkgs\\ice\\go-loginexec.bat.txt";
            string sLoginScriptWarn = "Please login to the server and c:\\rs-pkgs\\ice\\go-loginexec.bat will start automatically .";
            sLoginScriptWarn = "Please login to the server and c:\\rs-pkgs\\ice\\go-loginexec.bat will start automatically.  It will create c:\\rs-pkgs\\ice\\go-loginexec.bat.txt when it starts.";
            // The earlier two assignments are overwritten before use; only this last text is added
            // to the report when /checklss:on is given and the login-script marker file does not
            // exist.
            sLoginScriptWarn = "Please log in to server so script c:\\rs-pkgs\\ice\\go-loginexec.bat runs. Script runs at logon and creates c:\\rs-pkgs\\ice\\go-loginexec.bat.txt when it starts. Check for text file to confirm script ran successfully.";
            bool bNoTouch = false;
            string sNimbusInstalled = "Nimbus will be installed";
            string sNimbusAndProbesFail = "Nimbus is running, *however* the probes are not installed at this time.  Please check for the existence of this file: ";
            string sNimbusProbePath = @"C:\Program Files\Nimsoft\Nimsoft Robot\robot\pkg\ready\ManagedProbes.pkg";
            string sNimbus64path= @"C:\Program Files\Nimsoft\Nimsoft Robot x64\robot\pkg\ready\ManagedProbes.pkg";
            string sNimbusActualProbePath = "";
            bool bOSis64bit = true;
           
            
            // Header row of a semicolon-separated table. Each adapter adds a CRLF-led row with
            // fields in the same order, and the table is written to the log and to sNicFile at the
            // end.
            string sWmiFields = "NicName;MAC;NetBios;RegDNS;DNSsvr;DNSsuffix;IPv6;FPS;MC";
            
            string sReportSplitter = "-------";
            // The change report starts empty. An empty report at the end of the checks is what
            // sets bNoTouchReadyToOnline, so any line appended before that point marks the server
            // as not ready.
            sReportSplitter = "";
            string CRLF = "\r\n";

            // Printed as a bold header above the report unless ADC mode clears it.
            string sChangeReportFormat = "ChangeReport"; 
                       
            
            //checks
            bool bCheckMSU = false;
            bool bCheckLSS = false;
            bool bRunningFromIDE = false;
            bool bMBUskued = false;
            bool bCheckPD = false;
            bool bNTRfound = true;
            bool bShowSCCMmsg = true;
            bool bCheckCloneOnly = false;
            bool bVMclone = false;
            bool bCheckSCOM = false;
            bool bCheckNimbus = false;
            bool bHWcheck = false;
            bool bDell = false;
            bool bPowerCheck = false;
            bool bWSUSregDel = false;
            bool bIsToBeTimeZone = false;
            bool bIsToBeSophosConfigured = false;
             
            //report output strings
            string sHelp = " /s:dc;domain;suffix-list Used to set DNS Suffix values e.g. /s:dfw1;intensive.int;replace,intensive.int,dfw.intensive.int,sat.intensive.int,iad.intensive.int,ord.intensive.int,lon.intensive.int,hkg.intensive.int " + CRLF +
                "note: suffix-list is a standard list stored in ARIC" + CRLF +
                " /d Used to provide DNS Servers e.g. /d:203.0.113.5;203.0.113.6" + CRLF +
                " /rd:on Used to indicate a need to set primary public or ex-net nics to Register in DNS" + CRLF +
                " /domain:{domain-name} Used to provide the domain server is to become a member of" + CRLF +
                "/adc:on Used to designate the process calling the binary is WIN ADC and changes the wording of the output, indicating what steps will need to be done manually" + CRLF +
                "/sl:intensive Used to designate intensive service level " + CRLF +
                "/checkmsu:on designates check for MS Updatesc:\\rs-pkgs\\ice\\WindowsUpdate.Complete" + CRLF +
                "/checklss:on designates checks for LoginScript start c:\\rs-pkgs\\ice\\go-loginexec.bat.txt" + CRLF +
                "/tn:true is used to designate that server is to be teamed" + CRLF +
                "/pd:on is used to check for existance of perfectdisk install file and successful install " + CRLF +
                "/checkClone:on is used for simple test of clone or not, no other processing done" + CRLF +
                "/hwcheck:on is used to check Dell HW healthlog for failure" + CRLF +
                "/powerchk:true/false used to designate if ADC should check if the power settings were changed to high performance" + CRLF +
                "/delrswsus:true/false used to designate if ADC should check for RS WSUS key deletion" + CRLF +
                "/SAV:true look for c:\\rs-pkgs\\ice\\sophos-check.txt contains SOPHOS-OK" + CRLF +
                "/TZ:true look for c:\\rs-pkgs\\ice\\Set-TimeZone.txt contains success" + CRLF +
                "/SCOM:true SCOM install errors / issues  displayed in output" + CRLF +
                "/Nimbus:true Nimbus installed errors / issues displayed in output " + CRLF +
                "/Ticket:%ADC-Ticket-Number% - ticket number passed to determine if portal initiated ADC" + CRLF +
                "/sqlsku:$[CDE_Hardware_Info:MS SQL] Used to designate sqlsku, must be last parameter";
            // The caller parses stdout between these start and end markers. The FAIL variant is
            // not printed anywhere in Main; every printed block opens with the SUCCESS status and
            // carries failures in the data section.
            string sREportSuccessStart = "RBA START STATUS:\r\n\r\nSUCCESS\r\n\r\nRBA END STATUS:";
            string sPDProcOutputStartError = "RBA START STATUS:\r\n\r\nFAIL\r\n\r\nRBA END STATUS:";
            string sStartJobData = "RBA START DATA:";
            string sEndJobData = "RBA END DATA:";
            
            
            string sIceForMBUmsg = "ADC Process is now complete, continuing on to MBU Process. Please do not login to the system until the MBU Process has run its course.";
             
             string sMBUmsg = "The ADC (ICE) Process is now complete, this server is [b]*NOT*[/b] SKU'd for MBU." +
             CRLF + CRLF + "The final reboot has been triggered." +
             CRLF + CRLF + CRLF + "For the first login POST ICE:" +
             CRLF + CRLF + "No requirement to use DRAC on DELL Servers. " +
             CRLF + CRLF + "ALL servers: RDP / MSTSC is acceptable.";

             // Matched by CheckProcess against running process names case-insensitively and with
             // equal length, so only a process named exactly "cvd" counts.
             string MBUprocessName = "cvd";
             string sMBUmsgFail = "MBU software will be installed manually; a ticket has been created for the MBU team.";
             // Looked for inside the lowercased /mbu:true argument, so the marker must be written
             // in lowercase after the switch text, for example "/mbu:true[mbu-bad-install]".
             string mbuBadInstallString = "[mbu-bad-install]";
             bool bForceMBUreinstall = false;
             

             string sDAS_installerPath = "C:\\rs-pkgs\\DAS_installer.txt";
             string sDasOutputExpectedText = "SUCCESS";
             string sDasInstallLog="";
             
             string sSAN_installerPath = "C:\\rs-pkgs\\SAN_Installer.txt";
             string sSANOutputExpectedText = "SAN_Installer ending status: Success";
             string sSCOMreport = "";
             string sStorageReport = "";
             string sIsOperationalState="";


             string sSCOMinstallLog = "C:\\rs-pkgs\\SCOM\\InstallSCOMAgent.log";
             string sSCOMexpectedInstallMsg = "SCOM Agent Installer completed successfully";
             string sSCOMmsgManual = "-- NOTE: SCOM must be reinstalled and connectivity reverified after this server is joined to the domain.";
             bool bDellHWCheckFail = false;
             // Appended only when the change report was empty at the readiness check; otherwise
             // sFailMsg is appended.
             string sSccmCmpSuccessMsg = "ADC Passed – Ready for Customer";
             string sSCCMregKeyCheckMsg  = "Going to No Touch process";
             sSCCMregKeyCheckMsg  = "";
             bool bNoTouchReadyToOnline = false;
             bool bIntensiveDomain = false;
             string sVMcloneFile = "c:\\rs-pkgs\\cloned";
             string sPDmanualMsg = "This server needs to have Perfect Disk installed manually";
             string sPDoutputFile = "C:\\rs-pkgs\\PDInstall.txt";
             string sPDprocessOuputExpected = "Perfectdisk Installed successfully";
             string sDellHWfile = @"c:\rs-pkgs\ice\Dell-HW-HealthLog.txt";
             string sFailHw = "FAIL(HW)";
             string sDellHWcheckUnconfirmed = "Could-not-confirm-hw-health";
             string sPowerSettingMsg = "ADC was unable-to-set-power-settings to High Performance for this device. Please set manually if required.";
             string sPowerFile = @"c:\rs-pkgs\ice\power.txt";
             string sPowerFlag = "high performance";
             string sWSUSreportFail = "The automated WSUS process failed. Please configure_WSUS_manually using these procedures-> https://wiki.corp.example/TroubleshootingWsus";
             string sWSUSreportFail2 = "Please start the WindowsUpdate-service" ;
             string wusRegKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Policies\Microsoft\Windows\WindowsUpdate";
             bool bRegKeyFoundDeleted = false;
             string sSophosMsg = "Sophos configuration could not be confirmed please see ticket update for additional information.";
             string sTZmsg = "TimeZone coud not be configured as required by server details in CORE please set it manually.";
             string sSophosFile = "c:\\rs-pkgs\\ice\\sophos-check.txt";
             string sTZFile = "c:\\rs-pkgs\\ice\\Set-TimeZone.txt ";
             string sFailMsg = "Since ADC did not pass please review event logs and clear them.";
             string sErrorCodes = "";
             // Added to the summary line only when the portal file for the value after /ticket:
             // exists.
             string sReportTrailer = " p-adc ";

            
             // Supplies bServerHasTeamNic, sNonPublicNonLocalNetNICnames, sPrimaryPublicNICname
             // and sBindingListInDesiredOrder, which Main reads for the adapter classification and
             // the binding-order check.
             NICs myNetworkAdaptersOnServer = new NICs();
             // A single instance is reused for every adapter; ClearValues is called at the start
             // of each configuration so values from the previous adapter do not carry over.
             CurrentNic myCurrentNic = new CurrentNic();

//***********END of global variables **************

            bServerHasTeamNic = myNetworkAdaptersOnServer.bServerHasTeamNic;                       
            // When a debugger is attached, the program waits for Enter before it exits and prints
            // each adapter's values; the agent event-log check is also bypassed in that case.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                bRunningFromIDE = true;
            }
            else
            {
                bRunningFromIDE = false;
            }
            
            //Determine IPv6 support
            if(GetOSFriendlyName().Contains("2008") || GetOSFriendlyName().Contains("2012"))
            {
                // GetOSFriendlyName runs a fresh WMI query on every call. A caption containing
                // "2008" or "2012" counts as IPv6-capable; any other caption makes every adapter
                // report "n/a" for IPv6.
                bIpv6OSsupported = true;
            }
            else
            {
                bIpv6OSsupported = false;
            }
            //Determine If Win2012
            if(GetOSFriendlyName().Contains("2012"))
            {
                bIsWin2012 = true;
            }

            //Determine Current Domain
            string sCurrentDomain = DomainOnServer("fail-cant-get-domain");
            // DomainOnServer returns the given sentinel text on failure, so finding the sentinel
            // in its result means the domain could not be read.
            if(!sCurrentDomain.Contains("fail-cant-get-domain"))
            {
                bGetCurrentDomain = true;
            }
            else
            {
                bGetCurrentDomain = false;
            }

            // Chooses which probe path is named in the report when the monitoring process runs
            // without probes; the existence test itself checks both paths.
            if(bOSis64bit)
            {
                sNimbusActualProbePath = sNimbus64path;
            }
            else
            {
                sNimbusActualProbePath = sNimbusProbePath;
            }
            if(!System.Diagnostics.Debugger.IsAttached)
            {
                
            }
            else
            {
                Console.WriteLine(sNimbusActualProbePath);
            }

            //DELL SERVER???
            if(ServerManufactuer().ToUpper().Contains("DELL"))
            {
                bDell = true;
            }
                // ServerManufactuer returns an uppercased value, so the uppercase "DELL" test
                // matches any casing of the WMI value. The line is printed outside the debugger
                // check and always reaches stdout ahead of the RBA markers.
                Console.WriteLine("bDell evaluates to " + bDell + " Manufacturer: " + ServerManufactuer());

            // With no arguments only the help text is printed and the process exits with 0, before
            // any log line is written.
            if (args.Length == 0)
            {
                Console.WriteLine(sHelp);//INSTRUCTION CONSTANTS
                if (bRunningFromIDE)
                {
                    Console.ReadLine();
                }
                Environment.Exit(0);
            }
            // A lone /mbu: argument short-circuits every other check. "/mbu:true" prints the
            // hand-off message, while any other value such as "/mbu:false" prints the not-SKU'd
            // message; the process then exits with 777.
            if (args.Length == 1 && args[0].ToString().ToLower().Contains("/mbu:"))
            {
                Console.WriteLine(sREportSuccessStart);
                Console.WriteLine(sStartJobData);

                if (args[0].ToString().ToLower().Contains("/mbu:true"))
                {
                    Console.WriteLine(sIceForMBUmsg);
                }
                else
                {
                Console.WriteLine(sMBUmsg);  
                }
                
                
                Console.WriteLine(sEndJobData);
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    Console.ReadLine();
                }
                Environment.Exit(777);
            }
            
           
            // Each argument is lowercased and tested with Contains for every switch, so one
            // argument can set several flags. Values taken from it with Replace (suffix list, DNS
            // servers, domain, ticket) are therefore all lowercase.
            for(int i = 0;i<args.Length;i++)
            {
                
                string sText = args[i];
                sText = sText.ToLower();

                if (sText.Contains("/s:"))
                {
                    // The result is either the computed comma-separated suffix list or
                    // "fail-bad-list" when the input fails the pattern; the adapter loop treats
                    // "fail-bad-list" the same as no list.
                    sIntensiveDNSsuffixList = DetermineDNSsuffixList(sText.Replace("/s:", ""), "fail-bad-list");

                }
                if (sText.Contains("/d:"))
                {
                    // Example "/d:a;b;": the prefix is removed to give "a;b;", which passes
                    // DNSserversProvided; FormatDNSservers trims the trailing separators to "a;b",
                    // and the replace turns it into "a,b", the same comma form used to join the
                    // WMI DNS list, so the two can be compared.
                    if (DNSserversProvided(sText.Replace("/d:", "")))
                    {
                        sDNSserverInputList = sText.Replace("/d:", "");
                        sDNSserverInputList = FormatDNSservers(sDNSserverInputList);
                        //Fix for when user submits comma separated list
                        sDNSserverInputList = sDNSserverInputList.Replace(";", ",");

                    }
                    else
                    {
                        // A value made only of semicolons, such as "/d:;;", leaves the list empty,
                        // so no adapter gets a DNS-server change line.
                        sDNSserverInputList = "";
                    }
                }
                if (sText.Contains("/rd:on"))
                {
                    sRegDNSsetting = "true";
                }

                if (sText.Contains("/domain:"))
                {
                    // The whole argument is tested, so "/domain:workgroup.intensive.int" also sets
                    // bIntensiveDomain; with /notouch:on this flag decides whether RegDNS is
                    // expected on or off.
                    if(sText.Contains("intensive"))
                    {
                        bIntensiveDomain = true;
                    }
                    else
                    {
                        bIntensiveDomain = false;
                    }

                    sDomain = sText.Replace("/domain:", "");
                    if(sDomain.Length>3)
                    {
                        bDomainInputProvided = true;
                    }
                    //Fix for when user passes in intensive as opposed to workgroup
                    if (sDomain.Contains("workgroup.managed.int") || sDomain.Contains("workgroup.intensive.int"))
                    {
                        // Both workgroup spellings collapse to "workgroup" so the case-insensitive
                        // CompareTwoStrings can match the workgroup name WMI reports for a machine
                        // that has not joined a domain.
                        sDomain = "workgroup";
                    }
                    

                }

                if (sText.Contains("/adc:on"))
                {
                    bRunfromADC = true;
                }
                if (sText.Contains("/sl:intensive"))
                {
                    bIsIntensive = true;
                }
                if (sText.Contains("/sl:managed"))
                {
                    bIsManaged = true;
                }

                if (sText.Contains("/debug:on"))
                {
                    bDebug = true;
                }

                // "/?" anywhere prints help and exits with 0 at once, discarding any switches
                // parsed from earlier arguments.
                if (sText.Contains("/?"))
                {
                    Console.WriteLine(sHelp);//Instruction constants
                    if (bRunningFromIDE)
                    {
                        Console.ReadLine();
                    }
                    Environment.Exit(0);
                }
                // Joins this argument and every later one with no separator, using the raw
                // arguments rather than the lowercased copy. For example "/sqlsku:MS" "SQL" "Std"
                // gives "MSSQLStd" after the prefix is removed. The outer loop still scans the
                // later arguments for other switches.
                if (sText.Contains("/sqlsku:"))
                {
                    //Fix for sku's that contain '/"
                    for(int j=i;j<args.Length;j++) sSQLskuToBeInstalled += args[j];
                    // This replace is case-sensitive on the raw text, so the prefix is only
                    // removed when it was typed in lowercase; the "sql" test on the next line
                    // lowercases first and is not affected.
                    sSQLskuToBeInstalled = sSQLskuToBeInstalled.Replace("/sqlsku:", "");
                    if(sSQLskuToBeInstalled.ToLower().Contains("sql")) 
                       bCDEsqlProvided =true;
                }
                
                if (sText.Contains("/checkmsu:on"))
                {
                    bCheckMSU = true;
                }

                if(sText.Contains("/checklss:on"))
                {
                    bCheckLSS = true;
                }
                if (sText.Contains("/tn:true"))
                {
                    bTeamedNIC1 = true;
                }
                if(sText.Contains("/notouch:on"))
                {
                    bNoTouch = true;
                }
                if(sText.Contains("/mbu:true"))
                {
                    bMBUskued = true;
                    // mbuBadInstallString is lowercase, which matches the lowercased argument
                    // text.
                    if(sText.Contains(mbuBadInstallString)) bForceMBUreinstall = true;
                }
                if(sText.Contains("/checkpd:on"))
                {
                    bCheckPD = true;
                }
                if(sText.Contains("/checkclone:on"))
                {
                    bCheckCloneOnly = true;
                }
                    if (sText.Contains("/hwcheck:on"))
                    {
                        bHWcheck = true;
                    }
                if(sText.Contains("/powerchk:true"))
                {
                    bPowerCheck = true;
                }
                if(sText.Contains("/delrswsus:true"))
                {
                    bWSUSregDel = true;
                }
                if (sText.Contains("/sav:true"))
                {
                    bIsToBeSophosConfigured = true;
                }
                if (sText.Contains("/tz:true"))
                {
                    bIsToBeTimeZone = true;
                }
                if (sText.Contains("/scom:true"))
                {
                    bCheckSCOM = true;
                }
                if (sText.Contains("/nimbus:true"))
                {
                    bCheckNimbus = true;
                }
                if (sText.Contains("/ticket:"))
                {
                    // The ticket value is lowercase because sText was lowercased, so the portal
                    // file name is built from the lowercase value.
                    sADCticketNumber = sText.Replace("/ticket:", "");
                    if (sADCticketNumber.Length>0)
                    {
                        sPortalFilePath = "C:\\rs-pkgs\\portal-init-adc." + sADCticketNumber+".txt";
                        // A found portal file only adds sReportTrailer to the summary line; it
                        // changes no other check.
                        if (System.IO.File.Exists(sPortalFilePath)) bPortalFileFound = true;
                    }
                }
            }//End of for loop of NIC test

            /*
             *    After all input evals are complete
             * */

            if(bNoTouch && !bIntensiveDomain)
            {
                // /notouch:on overrides /rd:on: RegDNS is expected on unless the domain argument
                // mentioned "intensive", in which case it is expected off. Without /notouch:on the
                // /rd: value stands.
                sRegDNSsetting = "true";
            }
            if(bNoTouch && bIntensiveDomain)
            {
                sRegDNSsetting = "false";
            }
            //,irregardless of all other inputs,  server is a VM Clone? 
            if (System.IO.File.Exists(sVMcloneFile))
            {
                // The clone marker is checked whatever switches were given; it tags the summary
                // and success line and, with /checkclone:on, ends the run early.
                bVMclone = true;
            }
            else
            {
                bVMclone = false;
            }
           
            
            

            // Check for DAS
          
            if(System.IO.File.Exists(sDAS_installerPath))
            {
                // The DAS result text is built here, but it reaches the change report only in ADC
                // mode, after MAC removal, because it is appended there and not in this block.
                bHasDAS = true;
            }
            else
            {
                bHasDAS = false;
            }
            if(bHasDAS)
            {
                //Read the DAS conf log, need to search 
                sDasInstallLog = System.IO.File.ReadAllText(sDAS_installerPath).ToLower();

                // Matching is case-insensitive because both the log text and the expected text are
                // lowercased; any occurrence of "success" anywhere in the file passes.
                if(sDasInstallLog.Contains(sDasOutputExpectedText.ToLower()))
                {//do Nothing
                }
                else 
                    sStorageReport = sStorageReport+CRLF+"[color=red] Check DAS driver install. It did not complete successfully. [/color]";
            }

            // Check for SCOM
            if (System.IO.File.Exists(sSCOMinstallLog))
            {
                // Gives one of three outcomes: install log absent, log without the success text,
                // or success text present but event 21025 not newer than the install log. The
                // event check is skipped under a debugger.
                if (!(System.IO.File.ReadAllText(sSCOMinstallLog).ToLower().Contains(sSCOMexpectedInstallMsg.ToLower())))
                    sScomCheckReport = CRLF + "Check SCOM Install, " + sSCOMinstallLog + " does not indicate success.";
                else
                {
                    //If eventlog confirmation does not pass, warn on report
                    if (!CheckScomLogForCheckIn(sLogFile2)&&!Debugger.IsAttached)
                        sScomCheckReport = CRLF + "Please check Operations Manager Log.  Event 21025 was not found, SCOM might not be checking in.";
                    else
                    sScomCheckReport = "";
                }
            }
            else
            {
                // Each message starts with CRLF, so its length is always above 1; it is appended
                // to the change report later only in ADC mode with /scom:true.
                sScomCheckReport = CRLF + "Check SCOM Install, install log does not exist (" + sSCOMinstallLog + ").";
            }
            // Check for NIMBUS
            if (!CheckProcess("nimbus",sLogFile2))
            {
                // A process named exactly "nimbus" (any case) must be running; otherwise the "will
                // be installed" line is recorded. When it is running but neither probe file
                // exists, the path chosen above is named in the message.
                sNimbusCheckReport = sNimbusCheckReport + CRLF + sNimbusInstalled;
            }
            else
            {
                if ((System.IO.File.Exists(sNimbusProbePath) || System.IO.File.Exists(sNimbus64path)))
                {
                    
                }
                else
                {
                    sNimbusCheckReport = sNimbusCheckReport + CRLF + sNimbusAndProbesFail + sNimbusActualProbePath;
                }
                if(System.IO.File.Exists(sNimbusProbePath)) WriteToLog(sLogFile2, "Found Nimbus Probe file " + sNimbusProbePath);
                if(System.IO.File.Exists(sNimbus64path))  WriteToLog(sLogFile2, "Found Nimbus Probe file " + sNimbus64path);
            }

            //Write output to report file
            WriteToLog(sLogFile2,Environment.GetCommandLineArgs()[0] + " started");
            
            // Every WriteToLog call opens the log in append mode, writes one timestamped line and
            // closes it, so logs from earlier runs remain above this one.
            WriteToLog(sLogFile2,"Running From IDE:\t\t" + bRunningFromIDE);
            WriteToLog(sLogFile2,"OS supports IPv6:\t\t" + bIpv6OSsupported);
            WriteToLog(sLogFile2,"Win2012 boolean:\t\t\t" + bIsWin2012);
            WriteToLog(sLogFile2,"NIC-Calculated-DNS-SuffixList:\t" + sIntensiveDNSsuffixList);
            WriteToLog(sLogFile2,"NIC-Calculated-DNS-ServerList:\t" + sDNSserverInputList);
            WriteToLog(sLogFile2,"NIC-RegDNSsetting:\t\t" + sRegDNSsetting);
            WriteToLog(sLogFile2,"Server is to be teamed:\t\t" + bTeamedNIC1);
            WriteToLog(sLogFile2, "Domain passed:\t\t\t" + sDomain);
            WriteToLog(sLogFile2,"Running from ADC:\t\t" + bRunfromADC.ToString());
            WriteToLog(sLogFile2,"SQL sku:\t\t\t\t" + sSQLskuToBeInstalled);
            WriteToLog(sLogFile2,"SQL sku validated:\t\t" + bCDEsqlProvided);
            WriteToLog(sLogFile2,"IntensiveServiceLevel:\t\t" + bIsIntensive);
            WriteToLog(sLogFile2,"ManagedServiceLevel:\t\t" + bIsManaged);
            WriteToLog(sLogFile2,"Check MS Upate:\t\t\t" + bCheckMSU);
            WriteToLog(sLogFile2,"Check LoginScript Start:\t\t" + bCheckLSS);
            WriteToLog(sLogFile2,"bHasDAS:\t\t\t\t" + bHasDAS);
            WriteToLog(sLogFile2,"bHasSAN:\t\t\t\t" + bHasSAN);
            WriteToLog(sLogFile2,"StorageReport:\t\t\t" + sStorageReport);
            WriteToLog(sLogFile2,"SCOM Report:\t\t\t" + sScomCheckReport);
            WriteToLog(sLogFile2,"Nimbus Report:\t\t\t" + sNimbusCheckReport);
            WriteToLog(sLogFile2,"bNoTouch:\t\t\t" + bNoTouch);
            WriteToLog(sLogFile2,"bIntensiveDomain:\t\t" + bIntensiveDomain);
            WriteToLog(sLogFile2,"bVMClone:\t\t\t" + bVMclone);
            WriteToLog(sLogFile2,"bMBUskued:\t\t\t" + bMBUskued);
            WriteToLog(sLogFile2,"bMBUreinstallRequired:\t\t" + bForceMBUreinstall);
            WriteToLog(sLogFile2,"bCheckPerfectDisk:\t\t" + bCheckPD);
            WriteToLog(sLogFile2,"bOSis64bit:\t\t\t" + bOSis64bit);
            WriteToLog(sLogFile2,"sNimbusActualProbePath:\t\t" + sNimbusActualProbePath); 
            WriteToLog(sLogFile2, "bDell:\t\t\t\t" + bDell);
            WriteToLog(sLogFile2, "bHWhealthCheck:\t\t\t" + bHWcheck);
            WriteToLog(sLogFile2, "bPowerCheck:\t\t\t" + bPowerCheck);
            WriteToLog(sLogFile2, "bWSUSregDel:\t\t\t" + bWSUSregDel);
            WriteToLog(sLogFile2, "bTZcheck:\t\t\t" + bIsToBeTimeZone);
            WriteToLog(sLogFile2, "bSophosChk:\t\t\t" + bIsToBeSophosConfigured);
            WriteToLog(sLogFile2, "bCheckNimbus:\t\t\t" + bCheckNimbus);
            WriteToLog(sLogFile2, "bCheckSCOM:\t\t\t" + bCheckSCOM);
            WriteToLog(sLogFile2, "sTicketNumber*sPortalFilePath*bPortalFileFound - " + sADCticketNumber+"*"+sPortalFilePath+"*"+bPortalFileFound);
            if (bGetCurrentDomain)
                WriteToLog(sLogFile2, "Domain on server:\t\t" + sCurrentDomain);
            else
                WriteToLog(sLogFile2, "Domain on server:\t\t could not be determined");
            WriteToLog(sLogFile2, "bCheckCloneOnly:\t\t\t" + bCheckCloneOnly);
            // Clone-only mode stops here, after the configuration has been logged but before any
            // adapter is inspected. It prints "[VMClone]" as the only data and exits with 0; if
            // the clone marker is absent, the full audit continues.
            if (bCheckCloneOnly && bVMclone)
            {
                Console.WriteLine(sREportSuccessStart);
                Console.WriteLine(sStartJobData);
                Console.WriteLine("[VMClone]");
                Console.WriteLine(sEndJobData);
                if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                Environment.Exit(0);
            }

            //*************Start of ADC Tests*****************************
            foreach (ManagementObject oMgmntObj in oNIC_CollWmiOutput)
            {
                
                // Per-configuration reset. The inner loop below resets only the local strings, so
                // two adapters sharing one MAC also share whatever fields of myCurrentNic the
                // second one does not overwrite.
                myCurrentNic.ClearValues();
                
                bUseNicForReport = false;
                
                sWmiOutput = "";
                sDNSsuffixString ="";
                //if you don't have the MAC you are a fake NIC from VMWare tools
                if(oMgmntObj["MacAddress"] != null)
                {
                    // Configurations with no MAC or with the reserved team MAC are skipped. The
                    // MAC is then used in a WQL string literal, with backslashes doubled and
                    // single quotes escaped, to find the matching Win32_NetworkAdapter rows.
                    if (oMgmntObj["MacAddress"].ToString() != sMACusedForNicTeam)
                    {
                        //Valid Macs get here
                        //Query stuff
                        ManagementObjectSearcher oMoNicNameSearcher = new
                        ManagementObjectSearcher("Select * from Win32_NetworkAdapter" +
                        " Where MacAddress='" + oMgmntObj["MacAddress"].ToString().Replace("\\", "\\\\").Replace("'", "\\'") + "'");
                        //Collection output
                        ManagementObjectCollection oNicColl = oMoNicNameSearcher.Get();
                        //Reset report items and flags                                             
                        sWmiOutput = "";
                        sDNSsuffixString = "";
                        //foreach Incoming Nic Instantiate looping through 
                        foreach (ManagementObject oNicNameObj in oNicColl)
                        {
                            sWmiOutput = "";
                            sDNSsuffixString = "";
                            //An empty NIC Name is probably a phantom because driver installed and never removed using *nic teaming driver/vSwitch in case of VMware, skip it
                            if (oNicNameObj["NetConnectionID"] != null && oNicNameObj["NetConnectionID"].ToString().Length != 0)
                            {
                                //Store the NIC Name 
                                myCurrentNic.sNICname = Convert.ToString(oNicNameObj["NetConnectionID"]);
                                // Adapters with a null or empty NetConnectionID are skipped.
                                // Non-public classification is a substring test on the name list,
                                // so an adapter named "Pub" is also classed non-public when the
                                // list contains "Public".
                                Console.WriteLine(myCurrentNic.sNICname + " has NetConnectionStatus: " + oNicNameObj["NetConnectionStatus"]);
                                //Check for NotPublicNotLocalNet NIC,  NetBios to be disabled
                              
                               
                                if (myNetworkAdaptersOnServer.sNonPublicNonLocalNetNICnames.ToLower().Contains(myCurrentNic.sNICname.ToLower()))
                                    myCurrentNic.bNotPublicNotLocalNet = true;
                                    else
                                        myCurrentNic.bNotPublicNotLocalNet = false;                                                

                                Console.WriteLine("NICsOnServer.sPrimaryPublicNICname:{0}", myNetworkAdaptersOnServer.sPrimaryPublicNICname);
                                // CompareTwoStrings requires equal length and is case-insensitive,
                                // so only an exact case-insensitive name match sets the primary
                                // flag. The flag is never set false here and relies on ClearValues
                                // for that.
                                if (CompareTwoStrings(myNetworkAdaptersOnServer.sPrimaryPublicNICname, myCurrentNic.sNICname))
                                    myCurrentNic.bPrimaryPublicNIC = true;
                                
                              myCurrentNic.sMACaddress = Convert.ToString(oMgmntObj["MacAddress"]);
                              

                                //NetBios setting
                                if (oMgmntObj["TcpipNetbiosOptions"] == null)
                                {//Default
                                    // A null TcpipNetbiosOptions is treated as WMI value 0;
                                    // NetBiosSettingFriendlyOutput maps 0, 1 and 2 to "Default",
                                    // "On" and "Off".
                                    string sWmiDataType = "0";
                                    myCurrentNic.sNetBiosSetting = NetBiosSettingFriendlyOutput(sWmiDataType);

                                }
                                else
                                {//On or off supported
                                    myCurrentNic.sNetBiosSetting = NetBiosSettingFriendlyOutput(oMgmntObj["TcpipNetbiosOptions"].ToString());
                                    
                                }
                                // Desired NetBIOS is "off" for non-public adapters. Because a
                                // current "Default" or "On" differs from "off", only an explicit
                                // "Off" avoids the change line.
                                myCurrentNic.sCalculatedNetBiosSetting = DetermineNetBiosSetting(myCurrentNic.bNotPublicNotLocalNet);
                                
                                //Nic Bind order is computed outside of this
                                
                                //Check DNS Server search on a per nic
                                if (oMgmntObj["DNSServerSearchOrder"] == null)
                                    myCurrentNic.sDNSserverList = "Not Set";
                                else
                                {
                                    // Joins the WMI array with a trailing comma and then drops the
                                    // last character, for example {"a","b"} becomes "a,b," and
                                    // then "a,b", the same form as the /d: list. sWmiOutput was
                                    // cleared for this adapter just before.
                                    sWMIDNSserverCollection = (string[])oMgmntObj["DNSServerSearchOrder"];
                                    for (int ii = 0; ii < sWMIDNSserverCollection.Length; ii++) sWmiOutput = sWmiOutput + sWMIDNSserverCollection[ii] + ",";

                                    myCurrentNic.sDNSserverList = sWmiOutput.Substring(0, sWmiOutput.Length - 1);
                                }
                               
                                //Calculated DNSserver List
                                myCurrentNic.sCalculatedDNSserverList = sDNSserverInputList;
                                // Any calculated list shorter than six characters, including an
                                // empty one, counts as not provided, which suppresses the
                                // DNS-server line for the primary adapter.
                                if (sDNSserverInputList.Length < 6)
                                    myCurrentNic.bDNSserverListProvided = false;
                                else
                                    myCurrentNic.bDNSserverListProvided = true;
                                
                                
                                //RegDNS   !!default is On!!
                                if (oMgmntObj["FullDNSRegistrationEnabled"] == null)
                                    myCurrentNic.sRegDNSsetting = "false";
                                else
                                    myCurrentNic.sRegDNSsetting = oMgmntObj["FullDNSRegistrationEnabled"].ToString();

                                // Current RegDNS is the WMI boolean text "True" or "False", or
                                // "false" when WMI gives null; the desired value is the shared
                                // "true"/"false" text computed from /rd: and /notouch:.
                                myCurrentNic.sCalculatedRegDNSsetting = sRegDNSsetting;

                                //DNS suffix list
                                sDNSsuffixListOnServer = (string[])oMgmntObj["DNSDomainSuffixSearchOrder"];
                                // Joins the suffix array the same way as the DNS list. A null or
                                // empty array stores "Not Set" only in the local string, not in
                                // myCurrentNic.sDNSsuffixList.
                                sDNSsuffixString = "";
                                if (oMgmntObj["DNSDomainSuffixSearchOrder"] == null || sDNSsuffixListOnServer.Length == 0)
                                    sDNSsuffixString = "Not Set";
                                else
                                {
                                    for (int ii = 0; ii < sDNSsuffixListOnServer.Length; ii++) sDNSsuffixString = sDNSsuffixString + sDNSsuffixListOnServer[ii] + ",";

                                    myCurrentNic.sDNSsuffixList = sDNSsuffixString.Substring(0, sDNSsuffixString.Length - 1);
                                }

                                
                                //Calculated DNS suffix List
                                myCurrentNic.sCalculatedDNSsuffixList = sIntensiveDNSsuffixList;
                                // A list is only provided when DetermineDNSsuffixList returned
                                // something other than its failure text; when no list is provided,
                                // the suffix comparison for the primary adapter is skipped.
                                if (sIntensiveDNSsuffixList.ToLower() == "fail-bad-list" || sIntensiveDNSsuffixList.Length == 0)
                                    myCurrentNic.bDNSsuffixListProvided = false;
                                else
                                    myCurrentNic.bDNSsuffixListProvided = true;

                                

                                //IPv6 setting
                                sAdvancedNICoutput = GetAdvancedNICdata(myCurrentNic.sNICname);
                                // Runs the binding tool once per adapter. Its output, lowercased
                                // with spaces removed, is reused for the IPv6,
                                // file-and-print-sharing and client checks; if the tool's
                                // executable does not exist, all three read "?".
                                if(!bIpv6OSsupported)
                                {
                                    myCurrentNic.sIPv6 = "n/a";
                                }
                                else
                                {
                                    myCurrentNic.sIPv6 = AnalyzeAdvancedNICdata(sAdvancedNICoutput, "ipv6");
                                }
                               
                                //FPS setting
                                myCurrentNic.sFPS = AnalyzeAdvancedNICdata(sAdvancedNICoutput,"fps");
                                        // Desired file-and-print-sharing and client settings
                                        // follow the NetBIOS rule: "off" on non-public adapters,
                                        // "on" elsewhere. A "?" reading never equals "off", so a
                                        // non-public adapter then always gets change lines.
                                        myCurrentNic.sCalculatedFPSsetting = DetermineFilePrintShareSetting(myCurrentNic.bNotPublicNotLocalNet);
                                //MC setting
                                myCurrentNic.sMC = AnalyzeAdvancedNICdata(sAdvancedNICoutput,"mc");
                                    myCurrentNic.sCalculatedMCsetting = DetermineMicrosoftClientSetting(myCurrentNic.bNotPublicNotLocalNet);
                                                               
                                
                                // Printed under a debugger or with /debug:on, ahead of the RBA
                                // markers; it does not affect the report.
                                if (bRunningFromIDE || bDebug)
                                {
                                    Console.WriteLine("NIC Name:\t {0}", myCurrentNic.sNICname);
                                    Console.WriteLine("NotPublic/LN:\t {0}", myCurrentNic.bNotPublicNotLocalNet);
                                    Console.WriteLine("PrimaryPublic:\t {0}", myCurrentNic.bPrimaryPublicNIC);
                                    Console.WriteLine("MAC:\t\t {0}", myCurrentNic.sMACaddress);
                                    Console.WriteLine("NetBios:\t {0}", myCurrentNic.sNetBiosSetting);
                                    Console.WriteLine("DNS Servers:\t {0}", myCurrentNic.sDNSserverList);                                    
                                    Console.WriteLine("RegDNS:\t\t {0}", myCurrentNic.sRegDNSsetting);
                                    Console.WriteLine("DNS Suffixes:\t {0}", myCurrentNic.sDNSsuffixList);
                                    Console.WriteLine("IPv6:\t\t {0}", myCurrentNic.sIPv6);
                                    Console.WriteLine("FPS:\t\t {0}", myCurrentNic.sFPS);
                                    Console.WriteLine("MC:\t\t {0}", myCurrentNic.sMC);
                                    Console.WriteLine("HasTeamNIC:\t{0}", myNetworkAdaptersOnServer.bServerHasTeamNic);
                                    Console.WriteLine("\r\n");
                                }

                               
                               

                                //ChangeReport body building
                                if(sReportSplitter.Contains(myCurrentNic.sMACaddress))
                                {
                                    // Removes the report lines already written for this MAC before
                                    // new ones are added, so when two adapter rows share a MAC
                                    // only the last one's lines remain. The cleaner also drops
                                    // empty lines and re-ends each line with CRLF.
                                    sReportSplitter = CleanNICreportRemoveDuplicateEntries(sReportSplitter, myCurrentNic.sMACaddress);
                                }                                
                                // Only non-public adapters are checked for NetBIOS,
                                // file-and-print-sharing and client; each mismatch adds a
                                // "MAC;name - will turn ... off" line.
                                if (myCurrentNic.bNotPublicNotLocalNet)
                                    {
                                    if (CompareTwoStrings(myCurrentNic.sNetBiosSetting, myCurrentNic.sCalculatedNetBiosSetting))
                                    {
                                        //do nothing - correct setting already there
                                    }
                                    else
                                        sReportSplitter = sReportSplitter + myCurrentNic.sMACaddress + ";" + myCurrentNic.sNICname + " - will turn NetBios off"+CRLF;
                                    
                                    if (CompareTwoStrings(myCurrentNic.sFPS, myCurrentNic.sCalculatedFPSsetting))
                                    {
                                        //do nothing - correct setting already there
                                    }
                                    else
                                        sReportSplitter = sReportSplitter + myCurrentNic.sMACaddress + ";" + myCurrentNic.sNICname + " - will turn FilePrintShare to off" + CRLF;
                                    
                                    if (CompareTwoStrings(myCurrentNic.sMC, myCurrentNic.sCalculatedMCsetting))
                                    {
                                        //do nothing - correct setting already there
                                    }
                                    else
                                        sReportSplitter = sReportSplitter + myCurrentNic.sMACaddress + ";" + myCurrentNic.sNICname + " - will turn MicroSoftClient to off" + CRLF;
                                    
    
                                    }

                                // The primary public adapter is checked for suffixes, DNS servers
                                // and RegDNS, except when the server has a team adapter and this
                                // one is named "public" or "public2" (any case), in which case
                                // none of the three is reported.
                                if(myCurrentNic.bPrimaryPublicNIC)
                                {
                                    if((myNetworkAdaptersOnServer.bServerHasTeamNic && (myCurrentNic.sNICname.ToLower() == "public" ||
                                        myCurrentNic.sNICname.ToLower() == "public2")))
                                    {
                                        //DO NOT DO ANYTHING IF TeamNic Exists
                                    }
                                    else
                                    {
                                        // The suffix line is skipped when no list was provided or
                                        // the current list already matches exactly, ignoring case;
                                        // the suffix order counts, so the same suffixes in another
                                        // order still produce a change line.
                                        if (!myCurrentNic.bDNSsuffixListProvided || CompareTwoStrings(myCurrentNic.sDNSsuffixList, myCurrentNic.sCalculatedDNSsuffixList))
                                        {
                                            //do nothing - correct setting already there
                                        }
                                        else
                                            sReportSplitter = sReportSplitter + myCurrentNic.sMACaddress + ";" + myCurrentNic.sNICname + " - will change suffix to " + myCurrentNic.sCalculatedDNSsuffixList + CRLF;

                                        if (!myCurrentNic.bDNSserverListProvided || CompareTwoStrings(myCurrentNic.sDNSserverList, myCurrentNic.sCalculatedDNSserverList))
                                        {
                                            //do nothing - correct setting already there
                                        }
                                        else
                                            sReportSplitter = sReportSplitter + myCurrentNic.sMACaddress + ";" + myCurrentNic.sNICname + " - will change DNS servers to " + myCurrentNic.sCalculatedDNSserverList + CRLF;

                                        // A RegDNS mismatch produces a line only when the desired
                                        // value is "true"; a desired "false" against a current
                                        // "True" adds nothing.
                                        if (CompareTwoStrings(myCurrentNic.sRegDNSsetting, myCurrentNic.sCalculatedRegDNSsetting))
                                        {
                                            //do nothing - correct setting already there
                                        }
                                        else
                                        {
                                            if(myCurrentNic.sCalculatedRegDNSsetting=="true")
                                                sReportSplitter = sReportSplitter + myCurrentNic.sMACaddress + ";" + myCurrentNic.sNICname + " will change RegDNS to On" + CRLF;
                                        }
                                        
                                    }
                                }                               
                                // Keeps one table row per MAC by removing earlier rows for it
                                // before appending this adapter's row.
                                if (sWmiFields.Contains(myCurrentNic.sMACaddress))
                                {
                                    sWmiFields = CleanNICreportRemoveDuplicateEntries(sWmiFields, myCurrentNic.sMACaddress);
                                }                                
                                sWmiFields = sWmiFields +CRLF+ myCurrentNic.sNICname + ";" + myCurrentNic.sMACaddress + ";" +  myCurrentNic.sNetBiosSetting + ";" +
                                    myCurrentNic.sRegDNSsetting + ";" + myCurrentNic.sDNSserverList + 
                                    ";" + myCurrentNic.sDNSsuffixList +
                                    ";" + myCurrentNic.sIPv6 +
                                    ";" + myCurrentNic.sFPS +
                                    ";" + myCurrentNic.sMC;
                            }//end of null check on NetConnID

                        }//End of NIC Def loop


                    }//End of mac check    
                }
                
                
                
                
            }
            //Start of NIC binding order check
            sCurrentNrBoundNicsNpNames = DetermineCurrentNICbindingOrder();
            //Determine Nic A is First
            if (myNetworkAdaptersOnServer.sBindingListInDesiredOrder.ToString().ToLower().Contains(sCurrentNrBoundNicsNpNames.ToLower())
                || sCurrentNrBoundNicsNpNames.ToLower().Contains(myNetworkAdaptersOnServer.sBindingListInDesiredOrder.ToString().ToLower())
                || sCurrentNrBoundNicsNpNames.ToLower().StartsWith("public"))
            {
                // Passes when either list contains the other (ignoring case) or the current order
                // starts with "public". For example, desired "Public,Private" and current "Public"
                // passes because the first contains the second.
                WriteToLog(sLogFile2, "NIC binding order *is*: " + sCurrentNrBoundNicsNpNames);
                WriteToLog(sLogFile2, "NIC binding order desired is: " + myNetworkAdaptersOnServer.sBindingListInDesiredOrder);
                WriteToLog(sLogFile2, "No binding order change required");
            }
            else
               //Order was  wrong notify
            sReportSplitter = sReportSplitter +CRLF+CRLF+ "NIC binding order *is*: " + sCurrentNrBoundNicsNpNames + CRLF +  "NIC binding order will be set to: " + myNetworkAdaptersOnServer.sBindingListInDesiredOrder + CRLF + "***Only NICs that are cabled and enabled will be included in list above***" + CRLF;
            
            //Provide NIC team info        
            if(bTeamedNIC1)
                {
                    // The "will be created" line appears only when /tn:true was given and the
                    // server has no team adapter yet.
                    if(bServerHasTeamNic)
                    {
                        // do nothing, a warning about a tied nic will be on report
                    }
                    else
                    {
                     //Server needs a team nic but doesn't have one
                    sReportSplitter = sReportSplitter + CRLF + CRLF +  "A Teamed NIC will be created.";
                    }
                }
            

           
            //SCOM message to be added to ADC ticket
            if ((bRunfromADC) && (bCheckSCOM != false) && sScomCheckReport.Length > 1) sReportSplitter = sReportSplitter + sScomCheckReport;
            
            //Nimbus message to be added to ADC ticket
            if ((bRunfromADC) && (bCheckNimbus != false) && sNimbusCheckReport.Length > 1) sReportSplitter = sReportSplitter + sNimbusCheckReport;

            
            //If domain name passed in on input,  evaluate current domain name to ADD "add to domain" to Report
            if (bDomainInputProvided && bGetCurrentDomain)
            {
                // Runs only when a domain was passed and the current domain was read; the domain
                // comparison ignores case but needs equal length. The manual agent note below is
                // added only in ADC mode with /scom:true and when no agent problem was already
                // reported.
                if(CompareTwoStrings(sCurrentDomain,sDomain))
                {
                    //do nothing - correct setting already there
                }
                else
                {
                    sReportSplitter = sReportSplitter + CRLF + "Domain will be set to " + sDomain + " currently domain is " + sCurrentDomain;

                    //But only show this manual install message if there is no scom report
                    if(sScomCheckReport.Length > 1) { }
                    else
                        if (bRunfromADC && bCheckSCOM)
                        sReportSplitter = sReportSplitter + CRLF + sSCOMmsgManual;
                }
            }
            else
            {
                // A domain argument of three characters or fewer lands here as "not passed", the
                // same as no argument.
                if (!bDomainInputProvided)
                {
                    sReportSplitter = sReportSplitter + CRLF + CRLF + "No domain passed, no domain checked";
                }
                else
                {
                    //Overall Conditional insures input specifed domain, then evaluated reported domain is not WORKGROUP
                    if(!bGetCurrentDomain)
                    {
                        sReportSplitter = sReportSplitter + CRLF + CRLF + "Could not confirm domain on server, domain in CORE is " + sDomain;
                    }
                }
            }

            

            //Only add windows update status if user said check for it.
            if (bCheckMSU)
            {
                // Only the existence of the marker file is checked; its content is not read.
                if (!System.IO.File.Exists(sWinUpdate))
                    sReportSplitter = sReportSplitter + CRLF + sFailedWindowsUpdate;
            }               

            //Only add login script status if user said check for it.
            if (bCheckLSS)
            {
                // Only the existence of the marker file is checked; the warning is added whenever
                // it does not exist.
                if (!System.IO.File.Exists(sLoginScript))
                    sReportSplitter = sReportSplitter + CRLF + sLoginScriptWarn;
            }
            
            //Only report SQL Error if SVR user passed in correct sql tag
                if (bCDEsqlProvided && (bRunfromADC != false) && !System.IO.File.Exists(sSQLfileToCheck)  )
                {
                // Added only when a SQL SKU was validated, ADC mode is on and the completion
                // marker is absent.
                sReportSplitter = sReportSplitter + CRLF + sSQLstatus;
                }

            // Only Report PD install status if /CheckPD was used
            if(bCheckPD)
            {
                //is there an install file?
                if(System.IO.File.Exists(sPDoutputFile))
                {
                    // When the output file does not exist nothing is reported. A manual-install
                    // line is added only when the file exists but lacks the expected text,
                    // compared without regard to case.
                    WriteToLog(sLogFile2,"Found " + sPDoutputFile + " will check content");
                    //If file exists - is required text in file?
                    if (System.IO.File.ReadAllText(sPDoutputFile).ToLower().Contains(sPDprocessOuputExpected.ToLower()))
                    WriteToLog(sLogFile2,sPDoutputFile + " contained " + sPDprocessOuputExpected);
                    
                    else
                    {
                        sReportSplitter = sReportSplitter + CRLF + sPDmanualMsg;
                        WriteToLog(sLogFile2,"FAIL " + sPDoutputFile + " did NOT contain " + sPDprocessOuputExpected);
                    }
                    
                }
            }
            
        // For /tz:true, a result file that does not exist and one without "success" (any case)
        // both add the same manual-timezone line.
        if(bIsToBeTimeZone)
        {

            if (System.IO.File.Exists(sTZFile))
            {
                                
                WriteToLog(sLogFile2, "Found " + sTZFile + " will check content");
                if (System.IO.File.ReadAllText(sTZFile).ToLower().Contains("success"))
                    WriteToLog(sLogFile2, sTZFile + " contained success");

                else
                {
                    sReportSplitter = sReportSplitter + CRLF + sTZmsg;
                    WriteToLog(sLogFile2, "FAIL " + sTZFile + " did NOT contain success");
                }

            }
            else
            {                
                    sReportSplitter = sReportSplitter + CRLF + sTZmsg;                
            }
        }
        // For /sav:true, a result file that does not exist and one without "sophos-ok" (any case)
        // both add the same message.
        if (bIsToBeSophosConfigured)
        {
            
            if (System.IO.File.Exists(sSophosFile))
            {
                WriteToLog(sLogFile2, "Found " + sSophosFile + " will check content");
                if (System.IO.File.ReadAllText(sSophosFile).ToLower().Contains("sophos-ok"))
                    WriteToLog(sLogFile2, sSophosFile + " contained success");

                else
                {
                    sReportSplitter = sReportSplitter + CRLF + sSophosMsg;
                    WriteToLog(sLogFile2, "FAIL " + sSophosFile + " did NOT contain success");
                }

            }
            else
            {
                sReportSplitter = sReportSplitter + CRLF + sSophosMsg;
            }
        }
        // Runs only when /hwcheck:on was given and the manufacturer matched. A health log that
        // does not exist counts as a failure, as does one containing either marker; those markers
        // are matched case-sensitively.
        if(bHWcheck&& bDell)
        {
            if (System.IO.File.Exists(sDellHWfile))
            {           
                
                WriteToLog(sLogFile2,"Found " + sDellHWfile + " will check content");
                sIsOperationalState = System.IO.File.ReadAllText(sDellHWfile);
                if (sIsOperationalState.Contains(sDellHWcheckUnconfirmed) || sIsOperationalState.Contains(sFailHw))
                {
                    bDellHWCheckFail = true;
                }
                               
                else
                    bDellHWCheckFail = false;
                
                
                 
                
            }
            else
            {
                bDellHWCheckFail = true;
            }
            Console.WriteLine("bDellHWCheckFail was evaluated to : " + bDellHWCheckFail);
            WriteToLog(sLogFile2, "bDellHWCheckFail was evaluated to : " + bDellHWCheckFail);
            if(bDellHWCheckFail)
            {
               string  hwReport = "Automation could not confirm hardware health, please log into the server and use the Server Administrator utility to confirm hardware health.";
                
                sReportSplitter = sReportSplitter + CRLF + hwReport;
            }
        }
        // Tries to start wuauserv, waiting up to 5000 ms, then queries the policy key with reg.
        // The key counts as deleted when the query output does not echo the key path, which also
        // happens if reg fails to run.
        if(bWSUSregDel)
        {
            //Check that the WSUS policy reg key is gone and the WindowsUpdate service runs, report results
            bool bWindowsUpdateStartedByUs=false;
            bRegKeyFoundDeleted = false;
            // StartService also returns true when the service was already running, so
            // bWindowsUpdateStartedByUs means "running now" rather than "started by this run".
            if(StartService("wuauserv",5000))
            {
                WriteToLog(sLogFile2, "SUCCESS WindowsUpdate service was started");
                bWindowsUpdateStartedByUs = true;
            }
            sWmiOutput = runCmdNoFileCheck("reg", "query " + wusRegKey);
            WriteToLog(sLogFile2, "Output of reg query " + wusRegKey + CRLF + sWmiOutput);
            if (!sWmiOutput.ToLower().Contains(wusRegKey.ToLower()))
                bRegKeyFoundDeleted = true;
                 if(!bRegKeyFoundDeleted)
                sReportSplitter = sReportSplitter + CRLF + sWSUSreportFail;
            
            
            // The start-service message is added only when the key is gone and the service did not
            // reach Running; when the key is still present, only the WSUS failure line is added.
            if (bRegKeyFoundDeleted && !bWindowsUpdateStartedByUs)
                sReportSplitter = sReportSplitter + CRLF + sWSUSreportFail2;
                        
            WriteToLog(sLogFile2,"Value of bRegKeyDeleted (WSUS): " + bRegKeyFoundDeleted + CRLF
              + "Value of bServiceStarted(wuauserv): " + bWindowsUpdateStartedByUs);
        
        }

        //Remove MAC addresses from report.
            sReportSplitter = CleanNICreportRemoveMACs(sReportSplitter);
                //Add Storage report onto end of Nic message, last report item before removing the dupes
            if (bRunfromADC && (bHasDAS || bHasSAN)) 
                    sReportSplitter = sReportSplitter + sStorageReport;


            // Just above, CleanNICreportRemoveMACs kept only the text after the first ';' on each
            // line, so "AA;Public - x" becomes "Public - x". "dummy-mac" matches no row, so this
            // call only drops empty or one-character segments and re-ends each kept row with CRLF.
            sWmiFields = CleanNICreportRemoveDuplicateEntries(sWmiFields, "dummy-mac");

            //User asked for ADC process - can't log in, issues to be removed - different language
            if (bRunfromADC)
            {   
                // The replace order matters. "Domain will be set to X" becomes "Domain needs to be
                // manually set to X", "- will change DNS" becomes "- manually change DNS", and any
                // remaining "will" becomes "manually". Replacing "will" first would give "manually
                // be". Matching is case-sensitive, so "Will" is kept.
                sReportSplitter = sReportSplitter.Replace("will be ", "needs to be manually ");
                sReportSplitter = sReportSplitter.Replace("will change", "manually change");
                sReportSplitter = sReportSplitter.Replace("will", "manually");
                sChangeReportFormat = "";
            }
            //If not the ADC process and NO reported issues then SAY SO
            if (!bRunfromADC && sReportSplitter.Length == 0)
            sReportSplitter = "No changes will need to be made to this server.";

            // Outside ADC mode an empty report is replaced with the no-changes text here, so the
            // readiness check that follows can only pass in ADC mode.
            WriteToLog(sLogFile2,"sChangeReport (before non-fatal fail check)=" + sReportSplitter);
            if (sReportSplitter.Length == 0)
            {             
                // Set before the SQL, MBU and power checks; lines those checks append afterwards
                // do not clear it.
                bNoTouchReadyToOnline=true;
            }
                        

            
            
            //Deal with additional non-fatal-fail strings that might exist - currently only SQL warnings
            if(bIsManaged && sReportSplitter.ToLower().Contains(sSQLstatus.ToLower()) && 
                sReportSplitter.Length <= sSQLstatus.Length + 3 &&
                (sSQLskuToBeInstalled.ToLower().Contains("provided")  && !sSQLskuToBeInstalled.ToLower().Contains("installed")))
            {
                // The length bound accepts a report that holds only the SQL line. It was appended
                // as CRLF plus sSQLstatus; MAC cleaning splits on '\r', drops the empty first part
                // and keeps "\n" plus status plus CRLF, which is exactly the status length plus 3.
                // The managed case also needs a SKU containing "provided" but not "installed".
                sErrorCodes = sErrorCodes + sDudManagedFlag;
                WriteToLog(sLogFile2,"Added " + sDudManagedFlag + " to value of var:FinalFlag");
            }
            else
            {
                if(bIsManaged && sReportSplitter.ToLower().Contains(sSQLstatus.ToLower()))
                    WriteToLog(sLogFile2,"Managed Server with SQL Error but other errors/conditions, SQL SKU:" + sSQLskuToBeInstalled) ;
                    
            }

            if (bIsIntensive && sReportSplitter.Length <= sSQLstatus.Length + 3 &&
              sReportSplitter.ToLower().Contains(sSQLstatus.ToLower()))
            {
                // Uses the same length bound as the managed case, but with no condition on the SKU
                // text.
                sErrorCodes = sErrorCodes + sDudIntensiveFlag;
                WriteToLog(sLogFile2,"Added " + sDudIntensiveFlag + " to value of var:FinalFlag");
            }
            else
            {
                if (bIsIntensive && sReportSplitter.Contains(sSQLstatus))
                    WriteToLog(sLogFile2,"Intensive Server with SQL Error but other errors also , len=" + sReportSplitter.Length) ;
                    
            }

            //If Mbu line was sku'd but apps were *not* found running, or a reinstall is forced, append failure line
            if ((bMBUskued && CheckProcess(MBUprocessName,sLogFile2)==false) || bForceMBUreinstall)
            {
                // Added when /mbu:true was given and no process named "cvd" is running, or
                // whenever the bad-install marker was passed, even if the process is running.
                sReportSplitter = sReportSplitter + CRLF + sMBUmsgFail;
            }

            //If user wanted power setting check and it failed -- then add powerSettingMsg to sChangeReport (warning to caller)
            if(bPowerCheck)
            {
                // Passes only if the power result file exists and contains sPowerFlag, ignoring
                // case; a read error counts as not found.
                if(CheckPowerSettingHighPerformance(sPowerFile, sPowerFlag, sLogFile2))
                {
                    WriteToLog(sLogFile2, "Success  - found " + sPowerFile + " was found and had *" + sPowerFlag + "* was found within it.");

                }
                else
                {
                    WriteToLog(sLogFile2,"FAIL  - either did not find " + sPowerFile + " or log was found and did not have *" + sPowerFlag + "* within it.");
                    sReportSplitter = sReportSplitter + CRLF + sPowerSettingMsg;
                    
                }
            }
           
            Console.WriteLine("bNoTouchReadyToOnline= " + bNoTouchReadyToOnline + CRLF + "sChangeReport (after non-fatal-fail check)=" + sReportSplitter + 
                               CRLF + "sChangeReport (len,before analysis)=" + sReportSplitter.Length  
                );
            WriteToLog(sLogFile2, "bNoTouchReadyToOnline= " + bNoTouchReadyToOnline);
            WriteToLog(sLogFile2, "sChangeReport (after non-fatal-fail check)=" + sReportSplitter);
            
            
            if (bShowSCCMmsg)
            {   Console.WriteLine(sREportSuccessStart);
                Console.WriteLine(sStartJobData);
                
                // Empty in ADC mode, so the bold header is printed only for non-ADC runs.
                if (sChangeReportFormat.Length>0)
                    Console.WriteLine("[b] {0} [/b]", sChangeReportFormat);
                //Because output is so complex, we first determine if it is NoTouch (Acceptable) before showing failures, else - finish with
                // of sErrorCodes
                if(bNoTouchReadyToOnline)
                {
                    // The success text goes to a ready report, with " [VMClone]" added on clones;
                    // any other report gets sFailMsg. sErrorCodes collects the trailer and clone
                    // tag for the summary line.
                    sReportSplitter = sReportSplitter + CRLF + sSccmCmpSuccessMsg;
                    if (bVMclone)
                        sReportSplitter = sReportSplitter + " [VMClone]";   
                }
                else
                {
                    
                    sReportSplitter = sReportSplitter + CRLF + sFailMsg;
                }
                if(bPortalFileFound)
                    sErrorCodes = sErrorCodes + sReportTrailer;
                if(bVMclone)
                    sErrorCodes = sErrorCodes + " [VMClone]";  

                Console.WriteLine(sReportSplitter);                                
                // The summary line carries the boot time and uptime from LastBootTime plus any SQL
                // flag, portal trailer and clone tag, for example "LastBoot: ... UpMins: 120
                // NoRebootPast90min [VMClone]".
                string sSummaryLine = "[size=12][color=grey]" + LastBootTime() + sErrorCodes + "[/color][/size]";
                Console.WriteLine(sSummaryLine);
                WriteToLog(sLogFile2, "LastLine of Summary: " + sSummaryLine);
                Console.WriteLine(sEndJobData);
            }
            else
                {
                    Console.WriteLine(sChangeReportFormat);
                    Console.WriteLine(sReportSplitter);
                }
                
            WriteToLog(sLogFile2,"**Change Report Start**" + CRLF + sReportSplitter);
            WriteToLog(sLogFile2,"**Change Report End**" + CRLF);

            

            WriteToLog(sLogFile2,"**NIC Current Settings Start**" + CRLF + sWmiFields);
            WriteToLog(sLogFile2,"**NIC Current Settings End**" + CRLF);
            // Replaces the previous settings file instead of appending, so it only ever holds the
            // latest run's table.
            WriteToFile(sNicFile, sWmiFields);
            if (bRunningFromIDE)
                Console.ReadLine();
        }

         //Method returns OS friendly name
        public static string GetOSFriendlyName()
        {
            // Returns the Caption of the first operating-system instance, or "" when WMI returns
            // none; callers test it only with Contains for "2008" and "2012".
            string result = "";
            ManagementObjectSearcher searcher =
                new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
            foreach (ManagementObject os in searcher.Get())
            {
                result = os["Caption"].ToString();
                break;
            }
            return result.ToString();
        }
        //Method returns friendly output for NetBios setting
        public static string NetBiosSettingFriendlyOutput(string sNetBiosSetting)
        {
            // Values other than "0", "1" and "2" give " Unknown" with a leading space, which can
            // never equal the desired "off" in CompareTwoStrings.
            string sSetting = " Unknown";
            if (sNetBiosSetting == "0")
                sSetting = "Default";
            if (sNetBiosSetting == "1")
                sSetting = "On";
            if (sNetBiosSetting == "2")
                sSetting = "Off";
            return sSetting;
        }

        //Method to run command and return output
        public static string runCmd(string sCmd1, string sArguments)
        {
            // Returns "0" when Start or the read throws, and a "FAIL COULD-NOT-FIND-EXE ..." text
            // when the path does not exist. AnalyzeAdvancedNICdata later finds that text as
            // "FAILCOULD-NOT-FIND-EXE" after spaces are removed and the output is uppercased.
            string sOutput = "0";
            string sFail = "FAIL COULD-NOT-FIND-EXE ";
            if (File.Exists(sCmd1))
            {
                Process myProcess = new Process();
                myProcess.StartInfo.UseShellExecute = false;
                myProcess.StartInfo.RedirectStandardOutput = true;
                myProcess.StartInfo.FileName = sCmd1;
                myProcess.StartInfo.Arguments = sArguments;

                try
                {
                    myProcess.Start();
                    sOutput = myProcess.StandardOutput.ReadToEnd();
                }
                catch (Exception e)
                {
                    Console.WriteLine("{0} Exception caught.", e);
                }
            }
            else
            {
                sOutput = sFail+ sCmd1 + " will execute next cmd (if any).";
            }
            return sOutput;
        }

        //Method to run command and return output

        public static string runCmdNoFileCheck(string sCmd1, string sArguments)
        {
            
            
            // Starts the command without checking for its file. If Start throws, the fixed error
            // text is returned and the caller sees neither the key path nor real output; otherwise
            // all redirected stdout is read before returning.
            Process myProcess = new Process();  
            myProcess.StartInfo.UseShellExecute = false;
                myProcess.StartInfo.RedirectStandardOutput = true;
                myProcess.StartInfo.FileName = sCmd1;
                myProcess.StartInfo.Arguments = sArguments;

                try
                {
                    myProcess.Start();
                    
                }
                catch (Exception except)
                {
                    Console.WriteLine("Exception " + except.ToString() + " occurred"); return "error cmd didn't complete";
                }
            return myProcess.StandardOutput.ReadToEnd();
        }
        
        /// <summary>
        /// Expects "selector;domain;list" (input is lowercased by the caller). For
        /// "abc1;intensive.int;replace,x.int,abc.intensive.int", the region is "abc.intensive.int";
        /// removing it gives "replace,x.int,", "replace" then becomes the region, and the trailing
        /// comma is dropped, giving "abc.intensive.int,x.int". Any other domain, such as
        /// "example.local", is put in front of the list.
        /// </summary>
        public static string DetermineDNSsuffixList(string sInputString,string sFailureIndicator)
        {
            //Determine Error
            string regexPattern = @"[a-zA-Z0-9-]*[;][a-zA-Z0-9-.]*[;][a-zA-Z0-9-,.]*";
            Regex myRegex = new Regex(regexPattern);
            sInputString = sInputString.Replace(" ", "");   
            
            // The pattern is not anchored, so any substring with two semicolons passes. The same
            // two semicolons guarantee that indexes 0 to 2 exist after the split; the first part
            // still needs at least three characters for the region prefix.
            if (myRegex.IsMatch(sInputString))
            {
                
            }
            else
                return sFailureIndicator;
            string[] sSplitDnsSuffix;
            sSplitDnsSuffix = sInputString.Split(';');

            string sSelector2 = sSplitDnsSuffix[0];
            string sManEnv2 = sSplitDnsSuffix[1];
            string sDNSsuffixList2 = sSplitDnsSuffix[2];
            string sRegion2 = sSelector2.Substring(0,3)+".intensive.int";


            //Process "replace" option;  Assumes list is organized by region, southern states will pattern-match dfw.intensive.int
            sDNSsuffixList2 = sDNSsuffixList2.Replace(sRegion2, "");
            sDNSsuffixList2 = sDNSsuffixList2.Replace("replace", sRegion2);
            sDNSsuffixList2 = sDNSsuffixList2.Replace(",,", ",");
            if(sDNSsuffixList2.Substring(sDNSsuffixList2.Length-1)==",")
            sDNSsuffixList2 = sDNSsuffixList2.Substring(0, sDNSsuffixList2.Length - 1);

            //Intensive Servers in their domain should not have anything to their DNS suffix - leaving ONLY their domain as sent input
            if(sManEnv2.ToLower().Contains("intensive.int") || 
                sManEnv2.ToLower().Contains("workgroup.intensive.int")
                ||sManEnv2.ToLower().Contains("workgroup.managed.int")
                )
            {
            //leave DNS suffix as sent
            }
            else
            {
                //Server is in workgroup or local DNS context, add suffix (either single or list) to the front of the string
                sDNSsuffixList2 = sManEnv2 + "," + sDNSsuffixList2;
            }
           
            
            return sDNSsuffixList2;
        }
        /// <summary>
        /// True when anything other than semicolons remains, for example "a;" is true and ";;" is
        /// false. FormatDNSservers relies on that before its trailing-separator loop.
        /// </summary>
        public static bool DNSserversProvided(string sDNSservers)
        {
            bool bDNSserversAreGood = false;
            if (sDNSservers.ToString().Replace(";", "").Length == 0)
            {
                bDNSserversAreGood = false;
            }
            else
            {
                bDNSserversAreGood = true;
            }
            return bDNSserversAreGood;
        }
        /// <summary>
        /// Strips every trailing ';', for example "a;;" becomes "a". It is called only after
        /// DNSserversProvided confirmed some non-';' text, so the loop stops before the string is
        /// empty.
        /// </summary>
        public static string FormatDNSservers(string sDNSservers)
        {
            string sDNSserversGood = sDNSservers;
            while (sDNSserversGood.Substring(sDNSserversGood.Length - 1, 1) == ";")
            {
                sDNSserversGood = sDNSserversGood.Substring(0,sDNSserversGood.Length-1);
            }
            return sDNSserversGood;
        }
        /// <summary>
        /// Passes the adapter name to the binding tool as one quoted argument, with embedded quotes
        /// escaped; the output is lowercased with all spaces removed so AnalyzeAdvancedNICdata can
        /// look for tokens such as "enabled:ms_server".
        /// </summary>
        public static string GetAdvancedNICdata(string sNicName)
        {
             string sAdvancedNICoutput = runCmd("C:\\rs-pkgs\\ice\\nvspbind64.exe", " \"" + sNicName.Replace("\"", "\\\"") + "\"").Replace(" ", "").ToLower();
             return sAdvancedNICoutput;
        }
        /// <summary>
        /// Defaults to "off"; "on" only when the protocol's "enabled:" token is present. The
        /// tool-absent text overrides both with "?", and any unknown protocol name stays "off".
        /// </summary>
        public static string AnalyzeAdvancedNICdata(string sIn, string sProtocol)
        {
            string sRet = "off";

            //If protocol is IPv6 and contains enabled:ms_tcpip6
            if (sProtocol.ToLower() == "ipv6")
            {
                if (sIn.ToLower().Contains("enabled:ms_tcpip6"))
                    sRet = "on";
            }
            if (sProtocol.ToLower() == "mc")
            {
                if (sIn.ToLower().Contains("enabled:ms_msclient"))
                    sRet = "on";
            }
            if (sProtocol.ToLower() == "fps")
            {
                if (sIn.ToLower().Contains("enabled:ms_server"))
                    sRet = "on";
            }
            if (sIn.ToUpper().Contains("FAILCOULD-NOT-FIND-EXE"))
                sRet = "?";
            return sRet;
        }
        /// <summary>
        /// Desired setting is "off" on non-public adapters and "on" otherwise; the next two methods
        /// apply the same rule to file-and-print sharing and the client.
        /// </summary>
        public static string DetermineNetBiosSetting(bool bNotPublicNotLocalNetNIC)
        {
            string sRet = "on";
            if (bNotPublicNotLocalNetNIC)
                sRet = "off";
            return sRet;
        }
        public static string DetermineFilePrintShareSetting(bool bNotPublicNotLocalNetNIC)
        {
            string sRet = "on";
            if (bNotPublicNotLocalNetNIC)
                sRet = "off";
            return sRet;
        }
        public static string DetermineMicrosoftClientSetting(bool bNotPublicNotLocalNetNIC)
        {
            string sRet = "on";
            if (bNotPublicNotLocalNetNIC)
                sRet = "off";
            return sRet;
        }
        /// <summary>
        /// Equal length plus containment after lowercasing amounts to a case-insensitive equality
        /// test, for example "True" against "true" matches, while "Public" against "Public2" does
        /// not.
        /// </summary>
        public static bool CompareTwoStrings(string sIn1,string sIn2)
        {
            bool bRet = false;
            if (sIn1.Length == sIn2.Length && sIn1.ToLower().Contains(sIn2.ToLower()))
                bRet = true;
            return bRet;

        }
        /// <summary>
        /// Keeps the text after the first colon of each output line containing "ed:", when longer
        /// than three characters. For example, lines "enabled: Public" and "enabled: Private" build
        /// ", Public, Private"; spaces are removed and the leading comma is dropped, giving
        /// "Public,Private". Results of five characters or fewer keep their leading comma.
        /// </summary>
        public static string DetermineCurrentNICbindingOrder()
        {
              string sCmd = "c:\\rs-pkgs\\ice\\nvspbind64.exe";
            string sArgs = " /o ms_tcpip ";
            string sFindItem ="ed:";
            string sRet = "";
            string sWmiOutput = "";
            
            string sCrlf = "\r\n";
            sWmiOutput = runCmd(sCmd, sArgs);

           string[] sSplitStringCrLf = sWmiOutput.Split('\r');
            char delimiterColon = ':';
            for (int i=0; i < sSplitStringCrLf.Length ; i++)
            {
                if (sSplitStringCrLf[i].ToLower().Contains(sFindItem))
                {
                    string[] sTemp = sSplitStringCrLf[i].Split(delimiterColon);
                    if (sTemp[1].Length > sFindItem.Length)
                    {
                        sRet = sRet + "," + sTemp[1];
                    }
                }
               
            }
            
          

            sRet = sRet.Replace(" ", "");
            if(sRet.Length>5)
            sRet = sRet.Substring(1, sRet.Length - 1);

            
            return sRet;
        }
        // Takes an input string and replaces duplicate entry - returns clean string
        public static string CleanNICreportRemoveDuplicateEntries(string sIn, string sMac)
        {
            // Splitting on '\r' leaves a leading '\n' on every segment after the first; segments
            // containing the MAC, or one character long or less (such as a lone "\n"), are
            // dropped, and each kept segment gets "\r\n" appended.
            string sIn2 = sIn;
            string[] sSplitCrLf = sIn2.Split('\r');
            string sRet = "";
            
            for (int i = 0; i < sSplitCrLf.Length ; i++)
            {
                //If the line does not contain the mac provided, and it is longer than one character append
                if (!sSplitCrLf[i].Contains(sMac)&&sSplitCrLf[i].Length>1)

                    sRet = sRet + sSplitCrLf[i] + "\r\n";
            }

            return sRet;
        }


        //Method to remove / clean mac addresses from report
        public static string CleanNICreportRemoveMACs (string sIn)
        {
            // For a line with a ';', only the part between the first and second ';' is kept, so
            // "AA;Public - x" gives "Public - x"; the MAC and any leading '\n' are in the dropped
            // first part. Lines without ';' are kept whole if longer than one character; empty
            // input returns empty.
            string sIn2 = sIn;
            string[] sSplitCrLf = sIn2.Split('\r');
            string sRet = "";
            if (sIn.Length == 0)
                return sRet;
            else
            {
                for (int i = 0; i < sSplitCrLf.Length; i++)
                {
                    if (sSplitCrLf[i].Contains(";"))
                        sRet = sRet + sSplitCrLf[i].Split(';')[1] + "\r\n";
                    else
                        if (sSplitCrLf[i].Length > 1) sRet = sRet + sSplitCrLf[i] + "\r\n";
                }

                return sRet;
            }
        }

        //Write to report file
        public static bool WriteToLog(string sFileName, string sInputText)
        {
            // Returns false and prints the exception when the file cannot be opened or written;
            // callers ignore the result.
            try
            {
                StreamWriter logFile = new StreamWriter(sFileName, true);
                logFile.WriteLine(DateTime.Now.ToString() + " - " + sInputText);
                logFile.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("{0} Exception caught.", e);
                
                return false;
            }
            return true;
        }

        //Write to report file
        public static bool WriteToFile(string sFileName, string sInputText)
        {
             // Deletes any existing file first so the new text replaces it; a delete failure is
             // logged to the program's log and writing still goes ahead in append mode.
             try
            {
                if (File.Exists(sFileName))
                    File.Delete(sFileName);
                }
             catch(Exception lolz)
            {
                WriteToLog(Environment.GetCommandLineArgs()[0]+".txt", lolz.ToString());
            }
                
                
                
                StreamWriter logFile = new StreamWriter(sFileName, true);
           
            try
            {
                
                logFile.WriteLine(sInputText);
                logFile.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("{0} Exception caught.", e);

                return false;
            }
            return true;
        }

        //Method to retrieve current domain on server
        public static string DomainOnServer(string sFailmsg)
        {
            // Connects to the local cimv2 namespace. If several computer-system objects are
            // returned, the last one's Domain wins, and a failed property read leaves the
            // sentinel.
            ConnectionOptions options = new ConnectionOptions();
            ManagementScope scope = new ManagementScope("\\\\localhost\\root\\cimv2", options);
            scope.Connect();
            ObjectQuery query = new ObjectQuery("Select * From Win32_ComputerSystem");
            ManagementObjectSearcher mosearch1Server = new ManagementObjectSearcher(scope, query);
            ManagementObjectCollection moCollection = mosearch1Server.Get();
            string sRet = sFailmsg;
            foreach (ManagementObject mo in moCollection)
            {
                try
                {
                    sRet = mo["Domain"].ToString();
                }
                catch (Exception)
                {
                    sRet = sFailmsg;
                }

            }
            return sRet;
        }
        //Method to check of process exists
        
        public static bool CheckProcess(string sProcess, string sLog)
        {
            // Matches names case-insensitively and only when the lengths are equal, so "nimbus"
            // does not match a longer name that contains it. Each match is logged; an enumeration
            // error is logged and whatever was found so far is returned.
            bool bReturn = false;
            //Define an array for process of prcoess list? (we can execute this more than once)
            Process[] processes = Process.GetProcesses();
              // Display information about the process, if it is found running.


            //ADC process name string provided in the parent method
            try
            {
                foreach (Process p in processes)
                {
                    if (p.ProcessName.ToLower().Contains(sProcess.ToLower()) && p.ProcessName.Length == sProcess.Length)
                    {
                        bReturn = true;
                        WriteToLog(sLog, "Found process: " + sProcess + " in RAM.");
                    }

                }
            }
            catch(Exception exept)
            {
                WriteToLog(sLog, "Error occurred while enumerating proceses " + exept.ToString());
            }
            return bReturn;
        }
        
        /// <summary>
        /// True when pointers are eight bytes, meaning the current process runs as 64-bit.
        /// </summary>
        public static bool Is64BitProcess
        {
            get { return IntPtr.Size == 8; }
        }
        /// <summary>
        /// The event log entry number is cast to UInt16 to keep only the low 16 bits, so qualifier
        /// bits do not stop event 21025 from matching. If the install log exists, the result is
        /// whether the newest 21025 is at or after the log's last write time; otherwise it is
        /// whether any 21025 was seen. Reading the event log throws into the false path.
        /// </summary>
        public static bool CheckScomLogForCheckIn(string sLog)
        {
            // The parsed fixed value is a sentinel: latestEventDateTime still equal to it means no
            // 21025 entry has been seen, and the first match replaces it outright.
            DateTime minDate = DateTime.ParseExact("190001010" + "0:00:03", "yyyyMMddHH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            DateTime latestEventDateTime = minDate;
            DateTime sScomInstallLog = minDate;
            string sScomInstallLogPath = "c:\\rs-pkgs\\SCOM\\InstallSCOMAgent.log";
            string logName = "Operations Manager";
            string logWriteMessage = "";
            bool bLatestEventFound = false;
            EventLog log = new EventLog(logName, ".");

            try
            {
                foreach (EventLogEntry entry in log.Entries)
                {
                    //Verify that the event log entry is for OpMngr resource
                    if ((UInt16)entry.InstanceId == 21025)
                    {
                        if (latestEventDateTime == minDate)
                        {
                            latestEventDateTime = entry.TimeWritten;
                            bLatestEventFound = true;
                        }
                        else
                        {
                            if (entry.TimeWritten > latestEventDateTime)
                                latestEventDateTime = entry.TimeWritten;
                        }
                        logWriteMessage = "Found event 21025 w/DateTime: " + entry.TimeWritten + " Current Latest 21025: " + latestEventDateTime;
                        WriteToLog(sLog, logWriteMessage);
                    }
                }

                logWriteMessage = "Event Log Analysis completed, latest 21025 entry: " + latestEventDateTime;
                WriteToLog(sLog, logWriteMessage);
            }
            catch (Exception excep)
            {
                logWriteMessage = "Exception " + excep.ToString() + " has occurred";
                WriteToLog(sLog, logWriteMessage);
                return false;
            }

            //Check if the SCOM install log exists, if so, compare the latest 21025 with log write time on fn args
            if (File.Exists(sScomInstallLogPath))
            {
                sScomInstallLog = File.GetLastWriteTime(sScomInstallLogPath);
                if (latestEventDateTime >= sScomInstallLog)
                {
                    logWriteMessage = "Latest  Event 21025 happened after SCOM Install:  " + sScomInstallLog;
                    WriteToLog(sLog, logWriteMessage);
                    bLatestEventFound = true;
                }
                else
                {
                    logWriteMessage = "Latest Event 21025 happened *BEFORE* SCOM Install:  " + sScomInstallLog;
                    WriteToLog(sLog, logWriteMessage);
                    bLatestEventFound = false;
                }
            }
             return bLatestEventFound;
        }
        //Method to get manufacturer of server
        public static string ServerManufactuer()
        {
            // Returns the uppercased Manufacturer of the last computer-system object, or "" when
            // reading it fails; Main tests it with Contains("DELL").
            string sRet = "";
            ConnectionOptions options = new ConnectionOptions();
            ManagementScope scope = new ManagementScope("\\\\localhost\\root\\cimv2", options);
            ObjectQuery query = new ObjectQuery("Select * From Win32_ComputerSystem");
            ManagementObjectSearcher mosearch1Server = new ManagementObjectSearcher(scope, query);
            ManagementObjectCollection moCollection = mosearch1Server.Get();

            foreach (ManagementObject mo in moCollection)
            {
                try
                {
                    sRet = mo["Manufacturer"].ToString().ToUpper();
                }
                catch (Exception excep)
                {
                    Console.WriteLine("{0} Exception caught.", excep);
                }
            }
            return sRet;
        }
        /// <summary>
        /// Converts WMI's LastBootUpTime into local time and whole uptime minutes, for example a
        /// boot 120 minutes ago gives "LastBoot: &lt;time&gt; UpMins: 120 NoRebootPast90min". More
        /// than 90 minutes adds that tag. A failed property read returns "CND-Boot-Time" at once.
        /// </summary>
        public static string LastBootTime()
        {
            string lastBoot = "CND-Boot-Time";
           
            ConnectionOptions options = new ConnectionOptions();
            ManagementScope scope = new ManagementScope("\\\\localhost\\root\\cimv2", options);
            ObjectQuery query = new ObjectQuery("Select * From Win32_OperatingSystem");
            ManagementObjectSearcher mosearch1Server = new ManagementObjectSearcher(scope, query);
            ManagementObjectCollection moCollection = mosearch1Server.Get();

            foreach (ManagementObject mo in moCollection)
            {
                try
                {
                   lastBoot = mo["LastBootUpTime"].ToString();
                }
                catch (Exception excep)
                {
                    Console.WriteLine("{0} Exception caught.", excep);
                    return lastBoot;
                }
            }
   
            DateTime bootingDateTime = new DateTime();
            bootingDateTime = ManagementDateTimeConverter.ToDateTime(lastBoot);
            TimeSpan uptime = DateTime.Now - bootingDateTime;
            lastBoot = "LastBoot: " + bootingDateTime.ToString("MM.dd.yyyy HH:mm") + " UpMins: " + (int)uptime.TotalMinutes;
            if ((int)uptime.TotalMinutes > 90)
                lastBoot = lastBoot + " NoRebootPast90min";
            

            return lastBoot;
        }
        
        /// <summary>
        /// The first argument is the result file to read and the third is the log to write to. It
        /// returns true only when the file exists and contains the flag, ignoring case; a read
        /// exception leaves the text empty and so returns false.
        /// </summary>
        public static bool CheckPowerSettingHighPerformance(string sLog, string sFlag, string sErorLog)
        {
            bool bRetVal = false;
            string sReadTextFile = "";
            
           
                if (!File.Exists(sLog))
                {
                    bRetVal = false;
                    WriteToLog(sErorLog, "File " + sLog + " was not found");
                }
                else
                {
                       try
                    {
                        sReadTextFile = File.ReadAllText(sLog);
                    }
                    catch(Exception e)
                    {
                        WriteToLog(sErorLog, "An Exception occurred when reading " + sLog + " the error was: " + e.ToString());
                    }
                    if (sReadTextFile.ToLower().Contains(sFlag.ToLower()))
                    {
                        bRetVal = true;
                        WriteToLog(sErorLog, "Read " + sLog + " found: *" + sFlag + "*");
                    }
                    else
                    {
                        bRetVal = false;
                        WriteToLog(sErorLog, "Read " + sLog + " did NOT found: *" + sFlag + "*");
                    }
                }
            
            
            return bRetVal;
        }     

        /// <summary>
        /// Returns true if the service is already running or reaches Running within the timeout.
        /// Any exception, including an unknown service name, access denial or WaitForStatus timing
        /// out, is swallowed and returns false.
        /// </summary>
        public static bool StartService(string serviceName, int timeoutMilliseconds)
        {
            ServiceController service = new ServiceController(serviceName);
            bool result = false;
            try
            {
                TimeSpan timespanTimeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);
                if (service.Status.ToString().ToLower() == "running")
                {
                    result = true;
                }
                else
                {
                    service.Start();
                    service.WaitForStatus(ServiceControllerStatus.Running, timespanTimeout);
                    if (service.Status.ToString().ToLower() == "running")
                    {
                        result = true;
                    }
                    else
                    { 
                        //timeout for now
                        result = false;
                    }
                }
            }
            catch
            {
            }

            return result;
        }


    }//End of class
}
