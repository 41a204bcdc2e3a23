/*
 * Builds a batch file at a fixed path from a model batch file named on the command line. Main
 * parses the switches, reads the operating system caption and the computer manufacturer and model
 * through WMI, and passes the resulting flags to ReadAndProcessFile, which turns unwanted model
 * lines into "rem" comments. Main then puts a "rem" header in front, replaces two placeholder tags
 * with the register-DNS and firewall values, and writes the result with WriteToLog. WriteToLog
 * also appends progress to a log file named after the executable. Output between the RBA START and
 * END markers is written to the console.
 */
using System;
using System.Linq;
using System.Management;
using System.Diagnostics;
using System.IO;

namespace ConsoleApplication1
{
    class Program
    {
        static void Main(string[] args)
        {
            string sNextArg;
            string sModelPathName = "null";
            string sNewBatchContent, sContentHeader;
            // Element 0 of GetCommandLineArgs is the program name. So for "C:\tools\gen.exe" the
            // log file becomes "C:\tools\gen.exe.txt".
            string sCurrentListFileName = System.Environment.GetCommandLineArgs()[0];
            string sLogFileName = sCurrentListFileName + ".txt";
            // Defaults that stay in effect unless a switch changes them: register DNS is off, no
            // team, domain member, and the IPv6 lines are left active.
            string sNetDNSRegState = "off";
            bool bTeamThere = false;
            bool bDomainMember = true;
            string sDomainName = "none-provided";
            string sFirewall = "none-provided";
            DateTime dtCurrentDate;
            string sCurrentOSCaption = "";
	        string sOSCaptionListToSuppressIpV6Off = "";
            bool bChangeIpV6 = true;
            // Placeholder text searched for in the model content. Replace is case-sensitive, so
            // the model must spell these tags exactly as written here.
            string sNetDNS_TAG = "ICE_is_register_nic_dns";
            string sFirewallTAG = "gstrFirewallInfo";
            // Fixed output location. It is rewritten, not appended, on every successful run.
            string sNewBatchPathName = @"c:\rs-pkgs\ice\go-loginexec.bat";
            string sReturn = "\r\n"; 
            string sMessageSuccess = "RBA START STATUS:" + sReturn + sReturn + "Success" + sReturn + sReturn + "RBA END STATUS:";
            string sRBAstartData = "RBA START DATA:";
            string sRBAendData = "RBA END DATA:";
            bool bIsDell = false, bIsHP = false, bIs2012 = false, bIsR720or820 = false, bNoTouch = false;
            // The success status block is printed before any argument is checked, so it appears
            // even on runs that later report FAIL or exit early.
            Console.WriteLine(sMessageSuccess); 
            Console.WriteLine(sReturn + sReturn + sRBAstartData + sReturn + sReturn);
            sCurrentOSCaption = GetOSFriendlyName();
            if (args.Length== 0)
            {
                Console.WriteLine(" /model:{filename}  indicate what file will be used as a model to create go-LoginExec.bat");
                Console.WriteLine(" /rd:{on/off} indicates whether register DNS will be on or off");
                Console.WriteLine(" /tn:{true/false} indicates whether this a team config or not");
                Console.WriteLine(" /fw:{firewall} indicates the value of the firewall from Core");
                Console.WriteLine(" /dom:{domain-name} indicates the value of the domain from Core");
                Console.WriteLine(" /6on-cap:{yyyy-keyword} indicates the OS caption clues to suppress ipV6 turn off");
                Console.WriteLine(" /notouch:on register DNS determined by domain!=intensive ->On");
                Console.WriteLine(sRBAendData);
                Environment.Exit(0);
            }
            for (int i = 0; i < args.Length; i++)
            {
                sNextArg = args[i];
                // Arguments are lower-cased before matching, so switch values such as the model
                // path, domain and firewall also reach later code in lower case.
                sNextArg = sNextArg.ToLower();
                // Matching uses Contains, not a prefix test, so a switch is recognised anywhere
                // inside an argument.
                if (sNextArg.Contains("/?"))
                {
                    Console.WriteLine(" /model:{filename}  indicate what file will be used as a model to create go-LoginExec.bat");
                    Console.WriteLine(" /rd:{on/off} indicates whether register DNS will be on or off");
                    Console.WriteLine(" /tn:{true/false} indicates whether this a Team Nic config or not");
                    Console.WriteLine(" /fw:{firewall} indicates the value of the firewall from Core");
                    Console.WriteLine(" /dom:{domain-name} indicates the value of the domain from Core");
		            Console.WriteLine(" /6on-cap:{yyyy-keyword} indicates the OS caption clues to suppress ipV6 turn off");
                    Console.WriteLine(" /notouch:on register DNS determined by domain!=intensive ->On");
                    Console.WriteLine(sRBAendData);
                    Environment.Exit(0);
                }
                if (sNextArg.Contains("/model:"))
                {
                    // Replace strips every "/model:" in the argument, and the remainder is used as
                    // the path. A path that does not exist stops the program here with exit code
                    // 0.
                    sModelPathName = sNextArg.Replace("/model:","");
                    dtCurrentDate = DateTime.Now;
                    if (System.IO.File.Exists(sModelPathName))
                    {
                        Console.WriteLine("File " + sModelPathName + " was found; it will be used as a model file to build go-loginexec.bat.");
                        WriteToLog(sLogFileName, dtCurrentDate.ToShortDateString() + " " + dtCurrentDate.ToLongTimeString() + " File " + sModelPathName + " was found; it will be used as a model file to build go-loginexec.bat. ", true);
                    }
                    else            
                    {
                        Console.WriteLine("Could not find file " + sModelPathName + " exiting");
                        WriteToLog(sLogFileName, dtCurrentDate.ToShortDateString() + " " + dtCurrentDate.ToLongTimeString() + " Could not find file " + sModelPathName + " exiting.", true);
                        Console.WriteLine(sRBAendData);
                        Environment.Exit(0);
                    }
                }
                // Only "/rd:on" changes the state. Any other value leaves the default "off", and
                // /notouch can still override it after the loop.
                if (sNextArg.Contains("/rd:on"))
                {
                    sNetDNSRegState = "on";
                }
                if (sNextArg.Contains("/tn:true"))
                {
                    bTeamThere = true;
                }
                if (sNextArg.Contains("/fw:"))
                {
                    sFirewall = sNextArg.Replace("/fw:","");
                }
                // "/dom:workgroup" also matches the "/dom:" test below. Such an argument both
                // clears domain membership and sets the domain name to "workgroup".
                if (sNextArg.Contains("/dom:workgroup"))
                {
                    bDomainMember = false;
                } 
                if (sNextArg.Contains("/dom:"))
                {
                    sDomainName = sNextArg.Replace("/dom:","");
                }               
                if (sNextArg.Contains("/6on-cap:"))
                { 
                    // The asterisks around the caption make leading or trailing spaces visible in
                    // the log.
                    WriteToLog(sLogFileName,"OS Caption on server is:*" + sCurrentOSCaption + "*",true);
		            sOSCaptionListToSuppressIpV6Off = sNextArg.Replace("/6on-cap:","");
                    // When any key set matches the current OS caption, the "/6:off" lines in the
                    // model are later commented out.
                    if (CheckOScaptionMatch(sOSCaptionListToSuppressIpV6Off,sCurrentOSCaption ))
		                bChangeIpV6 = false;
                }       
                if (sNextArg.Contains("/notouch:on"))
                { 
                    bNoTouch = true;
                } 
            }
            // "null" is the initial value, so it means no /model switch was seen. This exit does
            // not print the RBA END DATA marker.
            if (sModelPathName == "null")
            {
                Console.WriteLine("FAIL No model file provided, cannot continue");
                WriteToLog(sLogFileName, "FAIL No model file provided, cannot continue", true);
                Environment.Exit(0);
            }
            // Runs after the whole loop, so /notouch overrides /rd regardless of argument order.
            // For example, a domain "corp.intensive.local" gives "off", and "contoso" gives "on".
            if (bNoTouch)
            {
                if (sDomainName.ToLower().Contains("intensive"))
                    sNetDNSRegState = "off";
                else sNetDNSRegState = "on";
            }
            bIsDell = CheckIfDell();
            bIsHP = CheckIfHP();
	        bIs2012 = sCurrentOSCaption.Contains("2012");
            // The model check runs only on Dell hardware. On any other manufacturer bIsR720or820
            // stays false.
            if (bIsDell) // only will check if needed right now
            {
                bIsR720or820 = CheckIfR720or820();
            }
            dtCurrentDate = DateTime.Now;
            // bIsR720or820 is passed in the parameter position named bIntelNics.
            sNewBatchContent = ReadAndProcessFile(sModelPathName, bTeamThere, bIsDell, bDomainMember, bChangeIpV6, bIsR720or820, bIs2012, bIsHP);
            sContentHeader = "rem " + dtCurrentDate.ToShortDateString() + " " + dtCurrentDate.ToLongTimeString() + " This batch was written by " + sCurrentListFileName + " as part of RBA-ICE" + sReturn +
                    "rem ServerIsHP is:" + bIsHP +  sReturn +
                    "rem ServerIsDell is:" + bIsDell + sReturn +
		            "rem b2012 is: " + bIs2012  + sReturn +
                    "rem bR720or820 is: " + bIsR720or820 + sReturn +
                    "rem bNoTouch is: " + bNoTouch + sReturn +
                    "rem parameter passed / calculated RegisterDNS is: " + sNetDNSRegState + sReturn +
                    "rem parameter passed Firewall is: "+ sFirewall + sReturn +
                    "rem parameter passed TeamNics is: " + bTeamThere.ToString() + sReturn +
                    "rem parameter passed Domain is: " + sDomainName + sReturn +
                    "rem parameter passed DomainMember is: " + bDomainMember.ToString() + sReturn +
		            "rem parameter [optional] ChangeIPv6 is: " + bChangeIpV6.ToString();
            // The processed content starts with a newline, so the last header line and the first
            // model line stay on separate lines.
            sNewBatchContent = sContentHeader + sNewBatchContent;
            // The tags are replaced across the whole text, header included, after the model lines
            // have been filtered.
            sNewBatchContent = sNewBatchContent.Replace(sNetDNS_TAG, sNetDNSRegState);
            sNewBatchContent = sNewBatchContent.Replace(sFirewallTAG, sFirewall);
            if (WriteToLog(sNewBatchPathName, sNewBatchContent, false))
            {
                Console.WriteLine(" Success File " + sNewBatchPathName + " was created with this header:" + sReturn + sContentHeader);
                WriteToLog(sLogFileName, dtCurrentDate.ToShortDateString() + " " + dtCurrentDate.ToLongTimeString() + " Success File " + sNewBatchPathName + " was created with this header:" + sReturn + sContentHeader, true);
            }
            else
            {
                Console.WriteLine(" FAIL could not create " + sNewBatchPathName);
                WriteToLog(sLogFileName, dtCurrentDate.ToShortDateString() + " " + dtCurrentDate.ToLongTimeString() + " FAIL could not create " + sNewBatchPathName, true);
            }
            Console.WriteLine(sRBAendData);
            if (Debugger.IsAttached) Console.ReadLine();
        }
        /// <summary>
        /// Writes one line to a file and returns whether it succeeded. With bAppendCurrent true it
        /// adds to the existing file, and with false it replaces it. It is used both for the log
        /// and for the generated batch file. An exception is printed to the console and reported as
        /// false instead of being rethrown.
        /// </summary>
        public static bool WriteToLog(string sFileName, string sInputText, bool bAppendCurrent)
        {
            try
            {
                StreamWriter objWriter = new StreamWriter(sFileName, bAppendCurrent);
                objWriter.WriteLine(sInputText);
                objWriter.Close();
            }
            catch ( Exception e)
            {
                Console.WriteLine("{0} Exception caught.", e);
                return false;
            }  
            return true;
        }
        /// <summary>
        /// Reads the model file line by line and prefixes "rem " to lines that do not apply to this
        /// server. The rules are independent, so one line can collect several prefixes. For
        /// example, a "publicnetteam" line on a non-Dell, non-HP, non-2012 server without teaming
        /// becomes "rem rem rem rem rem ..." and stays commented out. Matching is case-insensitive
        /// against lower-case patterns. A "publicnetteam" line survives only when all of bDell,
        /// bHP, bIntelNics, b2012 and bTeam are true.
        /// </summary>
        public static string ReadAndProcessFile(string FileNameAndPath, bool bTeam, bool bDell, bool bDomain, bool bIpV6, bool bIntelNics, bool b2012, bool bHP)
        {
            string sLine;
            string sMasterContent = "";
            System.IO.StreamReader objReader = new System.IO.StreamReader(FileNameAndPath);
            while (!objReader.EndOfStream)
            {
                sLine = objReader.ReadLine();
                // The Broadcom TOE script line stays active only when both bDell and bIntelNics
                // are true.
                if (!bDell)
                {
                    if (sLine.ToLower().Contains("publicnetteam") || sLine.ToLower().Contains("disable-toe-on-broadcom-nics.vbs"))
                        sLine = "rem " + sLine;
                }
                if (!bHP)
                {
                    if (sLine.ToLower().Contains("publicnetteam") || sLine.ToLower().Contains("c:\\rs-pkgs\\ice\\icenics.exe /teamhp:on"))
                        sLine = "rem " + sLine;
                }
                if (!bIntelNics)
                {
                    if (sLine.ToLower().Contains("publicnetteam") || sLine.ToLower().Contains("disable-toe-on-broadcom-nics.vbs"))
                        sLine = "rem " + sLine;
                }
                // The 2012 team script is kept only on non-2012 captions with teaming, because the
                // !bTeam rule below also comments it out.
                if (b2012)
                {
                    if (sLine.ToLower().Contains("icewin2012team.ps1"))
                        sLine = "rem " + sLine;
                }
                if (!b2012)
                {
                    if (sLine.ToLower().Contains("publicnetteam"))
                        sLine = "rem " + sLine;
                }
                if (!bTeam)
                {
                    if (sLine.ToLower().Contains("icewin2012team.ps1") || sLine.ToLower().Contains("publicnetteam") || sLine.ToLower().Contains("c:\\rs-pkgs\\ice\\icenics.exe /teamhp:on"))
                        sLine = "rem " + sLine;
                }
                // Time-sync lines are disabled on machines that are not domain members.
                if (!bDomain)
                {
                    if (sLine.ToLower().Contains("w32tm"))
                        sLine = "rem " + sLine;
                }
                if (!bIpV6)
                {
                    if (sLine.ToLower().Contains("/6:off"))
                        sLine = "rem " + sLine;
                }
                // A newline goes before each line, so the result begins with a newline and has no
                // trailing one.
                sMasterContent = sMasterContent + Environment.NewLine + sLine;
                if (Debugger.IsAttached) Console.WriteLine("*modified line from model: " + sLine);
            }
            objReader.Close();
            return sMasterContent;
        }
        /// <summary>
        /// Queries Win32_ComputerSystem on the local machine and answers from the first returned
        /// object. The result is true when its upper-cased Manufacturer contains "DELL". An
        /// exception while reading an item, such as a null Manufacturer, is printed and the next
        /// item is tried. It returns false when no item gives an answer. Exceptions from the query
        /// itself are not caught here.
        /// </summary>
        public static bool CheckIfDell()
        {
            ConnectionOptions oConn = new ConnectionOptions();
            ManagementScope oMs = new ManagementScope("\\\\localhost\\root\\cimv2", oConn);
            ObjectQuery oQuery = new ObjectQuery("Select * From Win32_ComputerSystem");
            ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
            ManagementObjectCollection oResults = oSearcher.Get();
            foreach (ManagementObject oItem in oResults)
            {
                try
                {
                    if (oItem["Manufacturer"].ToString().ToUpper().Contains("DELL"))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("{0} Exception caught.", e);
                }
            }
            return false;
        }
        /// <summary>
        /// Same lookup as CheckIfDell, but true when the upper-cased Manufacturer contains the
        /// substring "HP".
        /// </summary>
        public static bool CheckIfHP()
        {
            ConnectionOptions oConn = new ConnectionOptions();
            ManagementScope oMs = new ManagementScope("\\\\localhost\\root\\cimv2", oConn);
            ObjectQuery oQuery = new ObjectQuery("Select * From Win32_ComputerSystem");
            ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
            ManagementObjectCollection oResults = oSearcher.Get();
            foreach (ManagementObject oItem in oResults)
            {
                try
                {
                    if (oItem["Manufacturer"].ToString().ToUpper().Contains("HP"))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("{0} Exception caught.", e);
                }
            }
            return false;
        }
        /// <summary>
        /// Same lookup as CheckIfDell, but tests the Model property. It is true when the model
        /// contains "720" or "820" anywhere.
        /// </summary>
        public static bool CheckIfR720or820()
        {
            ConnectionOptions oConn = new ConnectionOptions();
            ManagementScope oMs = new ManagementScope("\\\\localhost\\root\\cimv2", oConn);
            ObjectQuery oQuery = new ObjectQuery("Select * From Win32_ComputerSystem");
            ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
            ManagementObjectCollection oResults = oSearcher.Get();
            foreach (ManagementObject oItem in oResults)
            {
                try
                {
                    if (oItem["Model"].ToString().ToUpper().Contains("720") || oItem["Model"].ToString().ToUpper().Contains("820"))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("{0} Exception caught.", e);
                }
            }
            return false;
        }

        /// <summary>
        /// The list holds key sets separated by ';', and each set holds keys separated by '-'. A
        /// set matches when every key appears in the caption, ignoring case. Any matching set
        /// returns true. For example, "2008-r2;2012" against "Microsoft Windows Server 2008 R2
        /// Standard" matches on its first set. An empty set, such as one left by a trailing ';',
        /// matches any caption, because every string contains the empty string.
        /// </summary>
        public static bool CheckOScaptionMatch(string sOSkeysMasterList, string sCaption)
        {
	        string[] sKeySets = sOSkeysMasterList.Split(';');
	        string[] sKeyList;
	        bool bOKsofar = true;
	        for (int i=0; i< sKeySets.Length; i++)
	        {
		        sKeyList = sKeySets[i].Split('-');
		        for (int j=0; j< sKeyList.Length; j++)
		        {
			        // Reset for each key. Split always returns at least one element, so every set
			        // runs this at least once before the check below.
			        bOKsofar = true;
			        if (!sCaption.ToLower().Contains(sKeyList[j].ToLower()))
			        {
				        bOKsofar = false;
				        break;
			        }
		        }
		        if (bOKsofar)
		        {
    			    Console.WriteLine("Found complete match for CaptionKeySet:{0} in OSCaption:{1}.", sKeySets[i],sCaption);
			        return true;// will stop on first success
		        }
	        }
	        return false;
        }
        /// <summary>
        /// Returns the Caption of the first Win32_OperatingSystem instance, or an empty string if
        /// the query returns none. Main uses it for the "2012" test and for /6on-cap matching.
        /// </summary>
        public static string GetOSFriendlyName()
        {
            string result = "";
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
            foreach (ManagementObject os in searcher.Get())
            {
                result = os["Caption"].ToString();
                break;
            }
            return result.ToString();
        }
    }
}
