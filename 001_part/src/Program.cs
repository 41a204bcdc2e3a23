/*
 * Runs one of several deployment checks or actions, chosen by command-line switches, and reports
 * the outcome on the console as a framed status block for a calling script. Main first scans every
 * argument and sets flags, then tests those flags in a fixed order; most branches print a status
 * code such as SUCCESS or FAIL.xxx between marker lines and end the process with exit code 0, so
 * the status text, not the exit code, carries the result. Every step is also appended with a
 * timestamp to a log beside the executable through WriteToLog. CheckProcess and ShowAllProcesses
 * inspect the process list, runCmd and runCmdNoFileCheck start external programs and capture their
 * standard output, and GetOSFriendlyName supplies the OS caption that the firewall branch depends
 * on.
 */
using System;
using System.IO;
using System.Management;
using System.Diagnostics;
using System.ServiceProcess;
using System.Xml.Linq;

namespace ConsoleApplication2
{


    /// <summary>
    /// Holds the whole tool as static members: Main does the argument parsing and dispatch, and the
    /// other methods are helpers it calls.
    /// </summary>
    class Program
    {

        /// <summary>
        /// Parses the arguments into flags, prints help when nothing useful was passed, then runs
        /// the first matching branch in the order file create, process check, process check with
        /// log analysis, version check, install, firewall, SQL check, identity; the order matters
        /// because nearly every branch exits.
        /// </summary>
        static void Main(string[] args)
        {
            string sExecutablesPath = System.AppDomain.CurrentDomain.BaseDirectory;  //do not place any char after ending "\"
            // Element 0 of the command-line array is the executable path, so the log becomes that
            // path plus ".txt", e.g. "C:\tools\x.exe" gives "C:\tools\x.exe.txt".
            string sExeFullPath = System.Environment.GetCommandLineArgs()[0];
            string sRBAlogFile = sExeFullPath + ".txt";

            string sHelpMsg =
                "/MBUrunChk checks for CVD in task list  \r\n" +
                "--returns RBA status: SUCCESS if task CVD is found  \r\n\r\n" +
                "/MBUrunChkLogChk checks for CVD in task list  \r\n" +
                "--returns RBA status: SUCCESS if task CVD is found, checks CVD logs for common failure messages if not found\r\n" +
                "--returns RBA status: FAIL.LOG.HAS.ERR if CVD not found in taskmgr, but standard error found in CV logs\r\n" +
                "--returns RBA status: FAIL.NO.LOG if CVD not found in taskmgr, but standard logs not on server\r\n" +
                "--returns RBA status: FAIL.LOG.NO.ERR if CVD not found in taskmgr, but could *NOT* find a standard error  in CV logs\r\n\r\n" +
                
                "          \r\n" +
                "/FileCreate creates a file with all params passed as c:\\rs-pkgs\\cvinstall.xml \r\n" +
                "-- /FileCreate ^<param1^>*joe*^</param1^>^<foofoo^> \r\n" +
                "-- NOTE: Within string passed 1)^ must be used to escape <,> and 2) * used to replace doublequote and 3) doublequote at end and beginning of string passed to preserve whitespace\r\n" +
                "-- returns RBA status SUCCESS if file is written,FAIL.XML if bad XML passed, FAIL.PARAM is argument passed< min XML length \r\n" +
                "             \r\n" +
                "/VerChk:## checks for existance of directory C:\\rs-pkgs\\CommVault\\v## \r\n" +
                "-- if ## is null, C:\\rs-pkgs\\CommVault\\v9.0 will be used , 9.0 is default value\r\n" +
                "-- returns RBA status SUCCESS if directory found  \r\n" +
                "         \r\n" +
                "/runInstall:## runs C:\\rs-pkgs\\v##\\QInstaller.exe /setup /play cvinstall.xml  /info \r\n" +
                "--if ## is null, 9.0 will be used \r\n" +
                "--returns RBA status of SUCCESS, FAIL.FILES if files not could not be found  \r\n" +
                "         \r\n" +
                "/AddFWchk - checks if FW service is running, if running add FW exceptions, stop,start \r\n" +
                "-- returns SUCCESS,SUCCESS.NoFW, FAIL.OS (!2003,2008,2012), FAIL\r\n" +

               "\r\n/? or no parameters - displays this message\r\n\r\n" +
                "/SQLcheck:  -  checks value of passed SQLsku, SQLinventory.Complete file, then checks if sqlservr.exe is in task list\r\n\r\n" +
                "/Identity - returns value of computername in CAPs";
            
            
            //Creat an RBA log
            WriteToLog(sRBAlogFile, "Executable " + sExeFullPath + " was started");



            //Defaults
            int iCommandLineCount = 0;
            // One flag per switch; all start false and are set only by the argument loop below.
            bool bChkInstalled = false;
            bool bChkInstalledWithLogs = false;
            bool bFileCreate = false;
            bool bCheckVersionFilesPresent = false;
            bool bRunInstall = false;
            bool bSetFWrule = false;
            bool bSQLcheck = false;
            bool bIDcheck = false;
            bool bPrintHelpMsg = false;
            
            string sProcessNameCvdExe = "cvd";                      //default;yes, the .exe is ommitted because thats the way it shows in mem
            // Target of /FileCreate and the answer file that /runInstall requires to exist before
            // it runs anything.
            string sFileName = "c:\\rs-pkgs\\cvinstall.xml";        //default
            // /FileCreate rejects any processed argument text shorter than this, even if it parses
            // as XML.
            int iMinCharInXML = 30;                                 //default

            string sInstallFilePath = "C:\\rs-pkgs\\CommVault\\v";  //v where ## =9.0 or 10.0 Path of dir containing installers
            string sInstallFilePathV10 = "C:\\rs-pkgs\\CommVault\\v10.0\\WinX64\\";   //Path of DIR containing the v10 installer
            string sInstallFilePathWithEXE = "C:\\rs-pkgs\\CommVault\\v##\\QInstaller.exe";  //Path of .exe for V9, pass v9 or v10 to reset the path
            string sInstallFilePathWithV10ExeLong = "C:\\rs-pkgs\\CommVault\\v10.0\\WinX64\\Setup.exe ";        //Path of .exe
            string sInstallFileParameters = "start /wait C:\\rs-pkgs\\CommVault\\v10.0\\WinX64\\Setup.exe /silent /play c:\\rs-pkgs\\cvinstall.xml";  //script which will install v10
            // Batch file written next to the executable whenever the version is "10.0" and later
            // run by /runInstall.
            string sFileNameInstallV10Script = sExecutablesPath + "MBU-install.bat";
            // First line of that batch file: it appends a start line with the shell's date and
            // time to a ".txt" file named after the script.
            string sInstallStartEcho = "echo " + sFileNameInstallV10Script + " started %date% %time% >>" + sFileNameInstallV10Script + ".txt";
            
            //---------------------------------------------
            string sInstallFileParametersV9 = " /setup /play c:\\rs-pkgs\\cvinstall.xml  /info";                                //for V9
            string sFWexe = "netsh";
            string sFWstateOFF2003 = " firewall set opmode disable";
            string sFWstateOFF = " advfirewall set currentprofile state off";
            string sFWstateON2003 = " firewall set opmode enable";
            string sFWstateON = " advfirewall set currentprofile state on";
            string sFWstateArg = " firewall show state ";
            string sCVDname = "Commvault - cvd.exe";
            string sCVDpath = "C:\\Program Files\\CommVault\\Simpana\\Base\\cvd.exe";
            string sSQLinventory = "C:\\rs-pkgs\\ice\\SQLinventory.Complete";
            string sCVlogPath1 = "C:\\Users\\All Users\\Commvault Systems\\Galaxy\\LogFiles\\GalaxyInstallerLog.txt";
            string sCVlogPath2 = "C:\\Program Files\\CommVault\\Simpana\\Log Files\\GalaxyInstallerLog.txt";
            string sCVlogPathActual = "default";
            // Searched for verbatim in the raw log text; when found, the text around it is quoted
            // in the output.
            string sStandardErr_InsufficientPermissions = "4294967295";
            string sMsgFailSatus = "There appears to be a conflict with previous data on the comcell, please resolve and install CV manually";
            string sStandardErr_NoContactCommServe = "Setup failed to verify connectivity with the specified CommServe";
            string sFWaddRule1 = " firewall set allowedprogram \"${executable_path}\" \"CommVault - ${name}\" enable custom 10.0.0.0/255.0.0.0";
            // advfirewall syntax, used when the caption contains "2008" or "2012"; it adds an
            // inbound allow rule for the program.
            string sFWaddRule2 = " advfirewall firewall add rule name=\"CommVault - ${name}\" dir=in action=allow program= \"${executable_path}\" enable=yes";
            // Fills the ${executable_path} and ${name} placeholders of both rule templates with
            // the program path and rule name, so the netsh calls below need no further formatting.
            sFWaddRule1 = sFWaddRule1.Replace("${executable_path}", sCVDpath).Replace("${name}", sCVDname);
            sFWaddRule2 = sFWaddRule2.Replace("${executable_path}", sCVDpath).Replace("${name}", sCVDname);
            string sOScaption = "";
            string sArguments = "";
            // Default version; /VerChk: or /runInstall: with a non-empty suffix replaces it, and
            // the argument seen last wins.
            string sVersionPassed = "10.0"; //v10 default
            // Expected value of the /SQLcheck: argument; the comparison is case-insensitive but
            // otherwise exact.
            string sServiceToCheck = "ManagedBackupAgent+MSSQLAgent-CommVault";
            string sSQLservice = "sqlservr";   //default
            string sSQLonServer = "";
            string sThisCmdOutput = "";
            // Line separator used to build every console block and multi-line log entry.
            const string vbLf = "\r\n";
            // Output frame: the status code sits between these two markers and the free-text
            // detail between the two DATA markers, e.g. "RBA START STATUS:", "SUCCESS", "RBA END
            // STATUS:", "RBA START DATA:", text, "RBA END DATA:".
            string sStartVBscriptRBAstatus = "RBA START STATUS:";
            string sEndVBscriptRBAstatus = "RBA END STATUS:";
            string vbStart = "RBA START DATA:";
            string vbEnd = "RBA END DATA:";
            // Status codes placed between the status markers; the calling script tells outcomes
            // apart by these strings.
            string sRBAstart = "SUCCESS";
            string sRBAstart_FAIL = "FAIL";
            string sRBAstart_FAILfiles = "FAIL.FILES";
            string sRBAstart_FAILXMLfmt = "FAIL.XML";
            string sRBAstart_FAILXMLsize = "FAIL.PARAM";
            string sRBAstart_PORTopen = "SUCCESS.NoFW";
            string sRBAstart_OS = "FAIL.OS";
            string sRBAstart_SQL = "FAIL.SKU";
            string sRBAstart_sqlINVENTORYreadPROCESS = "FAIL.SQL";
            string sRBAstart_ID = "FAIL.ID";

            string sRBAstart_CVDnotRunningLOGfail = "FAIL.LOG.HAS.ERR";
            string sRBAstart_CVDnotRunningNOLOG = "FAIL.NO.LOG";
            string sRBAstart_CVDnotRunningLOGnoerr = "FAIL.LOG.NO.ERR";
            
            string sRBAstart_SQLinventoryRead = "SUCCESS.SQL";
            string sRBAstart_ID_SUCCESS = "SUCCESS.ID"; 
            string sRBAstart_CVDrunningExtraInforation = "SUCCESS.CVD";

            // Collects the three netsh outputs of the firewall branch for its DATA section.
            string sRBAret = ""; //Log, store data we want to log as success or fail
            
            //------main-------
                       

         
//!!!  Main area where checks happen and execution begins

            //Process Arguments, set flags to run certain pieces of the program
            foreach (string sArgument in System.Environment.GetCommandLineArgs())
            {
                // Skips element 0, the executable path, so only real switches set flags.
                if (iCommandLineCount > 0)
                {
                    sArguments = sArguments + sArgument; //show what was passed to it http://stackoverflow.com/questions/2139312/why-does-environment-getcommandlineargs-always-returns-empty
                    // Matches "/?" anywhere inside any argument.
                    if (sArgument.Contains("/?") == true) bPrintHelpMsg = true;
                    // "/mburunchk" is 10 characters, but "/mburunchklogchk" (16) also contains it;
                    // the length limit under 15 keeps the longer switch from also setting the
                    // plain check.
                    if (sArgument.ToLower().Contains("/mburunchk") && sArgument.Length < 15) bChkInstalled = true;
                    if (sArgument.ToLower().Contains("/mburunchklogchk")) bChkInstalledWithLogs = true;
                    if (sArgument.ToLower().Contains("/filecreate")) bFileCreate = true;
                    if (sArgument.ToLower().Contains("/verchk:"))
                    {
                        bCheckVersionFilesPresent = true;
                        // The version is taken from the lowercased argument, so "/VerChk:9.0"
                        // yields "9.0"; an empty suffix keeps the default and is logged.
                        string sVersionArg = sArgument.ToLower().Replace("/verchk:", "");
                        if (sVersionArg.Length > 0) sVersionPassed = sVersionArg; else WriteToLog(sRBAlogFile,"Invalid Version passed using default version: " + sVersionPassed);
                    }

                    if (sArgument.ToLower().Contains("/runinstall:"))
                    {
                        bRunInstall = true;
                        // Same parsing as /VerChk:, so "/runInstall:9.0" also sets sVersionPassed
                        // to "9.0".
                        string sVersionArg = sArgument.ToLower().Replace("/runinstall:", "");
                        if (sVersionArg.Length > 0) sVersionPassed = sVersionArg; else WriteToLog(sRBAlogFile, "Invalid Version passed using default version: " + sVersionPassed);
                    }

                    if (sArgument.ToLower().Contains("/addfwchk")) bSetFWrule = true;
                    if (sArgument.ToLower().Contains("/sqlcheck:")) bSQLcheck = true;
                    if (sArgument.ToLower().Contains("/identity")) bIDcheck = true;
                }
                // Once /sqlcheck: has been seen, that argument and every one after it are appended
                // with no separator; the prefix is stripped after the loop.
                if (bSQLcheck == true) sSQLonServer = sSQLonServer + sArgument;    //store SQLskucd passed in
                iCommandLineCount = iCommandLineCount + 1;

            }
            
            // Leaves only the value, e.g. "/SQLcheck:Abc" becomes "abc".
            sSQLonServer = sSQLonServer.ToLower().Replace("/sqlcheck:", ""); 

            // Help is shown when there are no arguments (count 1, the executable path only), or
            // when the only argument contains "/?" and is under 4 characters, e.g. "/?".
            if (iCommandLineCount == 1 || (iCommandLineCount == 2 && bPrintHelpMsg == true && sArguments.Length < 4))
            {
                Console.WriteLine(sHelpMsg);
                // Keeps the console window open when running under a debugger; the same guard
                // comes before most exits below.
                if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                WriteToLog(sRBAlogFile, "Exiting " + sExeFullPath + " displayed help msg");
                
                System.Environment.Exit(0);
                
                
            }

            //v10 uses different dir and program name, fix this up
            if (sVersionPassed == "10.0")
            {
                // For "10.0" the installer lives in a different folder under a different name, so
                // the executable and folder paths are replaced before any branch uses them.
                sInstallFilePathWithEXE = sInstallFilePathWithV10ExeLong;
                sInstallFilePath = sInstallFilePathV10;
                // Overwrites the batch file with the echo line and the start /wait install
                // command, one per line; this happens on any run whose version is "10.0",
                // whichever switch was passed.
                WriteToFile(sFileNameInstallV10Script, sInstallStartEcho + vbLf + sInstallFileParameters, false);
            }
            
            // Queried on every run, though only the firewall branch uses the caption.
            sOScaption = GetOSFriendlyName();

            //Log all params

            WriteToLog(sRBAlogFile, "Value of VersionPassed: " + sVersionPassed);
            WriteToLog(sRBAlogFile, "Value of  bCheckVersionFilesPresent: " + bCheckVersionFilesPresent);
            WriteToLog(sRBAlogFile, "Value of bChkInstalled: " + bChkInstalled);
            WriteToLog(sRBAlogFile, "Value of bFileCreate: " + bFileCreate);
            WriteToLog(sRBAlogFile, "Value of bRunInstall: " + bRunInstall);
            WriteToLog(sRBAlogFile, "Value of sOScaption: " + sOScaption);
            WriteToLog(sRBAlogFile, "Value of bSetFWrule: " + bSetFWrule);
            WriteToLog(sRBAlogFile, "Value of bSQLcheck: " + bSQLcheck);
            WriteToLog(sRBAlogFile, "Value of bIDcheck: " + bIDcheck);
            WriteToLog(sRBAlogFile, "Value of sInstallFilePathWithEXE: " + sInstallFilePathWithEXE);
            WriteToLog(sRBAlogFile, "Value of sInstallFileParameters(v9): " + sInstallFileParametersV9);
            WriteToLog(sRBAlogFile, "Value of sInstallFilePath: " + sInstallFilePath);


            //All function calls. call functions in order of importance

            if (bFileCreate == true)
            //Create the xml file with Appropriate params
            {
                // sArguments is every argument concatenated, so removing the switch text leaves
                // only the XML; this Replace is case-sensitive, unlike the flag test.
                sArguments = sArguments.Replace("/FileCreate", "");
                // Removes ^ and turns * into a double quote, so "<p1>*joe*</p1>" becomes
                // "<p1>\"joe\"</p1>" before parsing.
                sArguments = sArguments.Replace("^", "");                       //Now make sure the characters are replaced to one below to preserve formatting
                sArguments = sArguments.Replace("*", "\"");

                try
                {
                    // Parsing is used only as validation: a parse failure reports FAIL.XML and
                    // exits without writing the file.
                    XElement xml = XElement.Parse(sArguments);
                }
                catch
                {
                    Console.WriteLine(sStartVBscriptRBAstatus +
                        vbLf + sRBAstart_FAILXMLfmt + vbLf +
                        sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + "Did *NOT* created file " + sFileName + vbLf + "Invalid XML passed:" +
                        vbLf + sArguments + vbLf + vbEnd);

                    WriteToLog(sRBAlogFile, "FAIL did *NOT* create file " + sFileName + vbLf + "Invalid XML passed:" + vbLf + sArguments);
                    if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                    WriteToLog(sRBAlogFile, "Exiting " + sExeFullPath );
                    System.Environment.Exit(0);

                    
                }

                // Checked after parsing, so short but well-formed XML gives FAIL.PARAM rather than
                // FAIL.XML.
                if (sArguments.Length < iMinCharInXML)
                {

                    Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_FAILXMLsize + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf +
                        "Did *NOT* created file: " + sFileName + vbLf + "Contents < " + iMinCharInXML + " chars" + vbLf + "Value Passed:" + sArguments + vbLf + vbEnd);

                    WriteToLog(sRBAlogFile, "FAIL Did not create file, " + sFileName + ". Param passed length < " + iMinCharInXML + " chars " +
                    "Value Passed:" + sArguments);
                }
                else
                {
                    // Overwrites any existing file (append is false); a failed write is reported
                    // as plain FAIL.
                    if (WriteToFile(sFileName, sArguments, false) == true)
                    {
                        Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + "Created file: " + sFileName + vbLf +
                            sArguments + vbLf + vbEnd);
                        WriteToLog(sRBAlogFile, "SUCCESS Created file" + sFileName + vbLf + "Value Passed:" + sArguments);

                    }
                    else
                    {
                        Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_FAIL + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + "Did *NOT* created file: " + sFileName + vbLf +
                            sArguments + vbLf + vbEnd);
                        WriteToLog(sRBAlogFile, "FAIL did *NOT* create file" + sFileName + vbLf + "Value Passed:" + sArguments);
                    }

                }

                if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                WriteToLog(sRBAlogFile, "Exiting " + sExeFullPath );
                System.Environment.Exit(0);
            }



            if (bChkInstalled == true)
            {
                //------

                if (CheckProcess(sProcessNameCvdExe) == true)
                {
                    // ShowAllProcesses is called again for the log, so the console and log lists
                    // are separate snapshots and may differ.
                    Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + "Found CVD in list below: " + vbLf + ShowAllProcesses() + vbLf + vbEnd);
                    WriteToLog(sRBAlogFile, "SUCCESS found CVD in process list");
                    WriteToLog(sRBAlogFile,ShowAllProcesses());
                }
                else
                {
                    Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_FAIL + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + "Did *NOT* find CVD in list below: " + vbLf + ShowAllProcesses() + vbLf + vbEnd);
                    WriteToLog(sRBAlogFile, "FAIL did *NOT* found CVD in process list");
                    WriteToLog(sRBAlogFile,ShowAllProcesses());
                }

                if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                WriteToLog(sRBAlogFile, "Exiting " + sExeFullPath );
                System.Environment.Exit(0);
            }
            
            // Same process test as the plain check; when the process is missing, it looks for a
            // log file and classifies the failure from known error text.
            if (bChkInstalledWithLogs == true)
            {
                //------

                if (CheckProcess(sProcessNameCvdExe) == true)
                {
                    // Reports SUCCESS.CVD; this path does not call Exit, so control continues to
                    // the later flag checks.
                    Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_CVDrunningExtraInforation + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + "Found CVD in list below: " + vbLf + ShowAllProcesses() + vbLf + vbEnd);
                    WriteToLog(sRBAlogFile, "SUCCESS found CVD in process list");
                    WriteToLog(sRBAlogFile,ShowAllProcesses());
                }
                else
                {
                    WriteToLog(sRBAlogFile, "FAIL did *NOT* found CVD in process list, beginning analysis of logs");
                    WriteToLog(sRBAlogFile,ShowAllProcesses());

                    //Check for logs, read if present and analyze
                    
                    //get CV Logfile
                    if (System.IO.File.Exists(sCVlogPath1)) sCVlogPathActual = sCVlogPath1;
                    // Checked second, so when both files exist the second path is the one read; if
                    // neither exists the value stays "default".
                    if (System.IO.File.Exists(sCVlogPath2)) sCVlogPathActual = sCVlogPath2;
                        WriteToLog(sRBAlogFile, "sCVlogPathActual now set to: " + sCVlogPathActual);
                    
                    // "default" is the sentinel meaning neither log path exists, reported as
                    // FAIL.NO.LOG.
                    if (sCVlogPathActual == "default")
                    {
                        Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_CVDnotRunningNOLOG + vbLf + sEndVBscriptRBAstatus + vbLf +
                            vbStart + vbLf + "---------------------------------------" + vbLf + "Could not find CV log in : " + sCVlogPath1 +
                            " or " + sCVlogPath2 + vbLf + vbEnd);
                        WriteToLog(sRBAlogFile, "FAIL did *NOT* found CVD in process list *and* could not find standard log files: " + sCVlogPath1 +
                            ", " + sCVlogPath2 + vbLf + ShowAllProcesses() + vbLf + vbEnd);
                        

                        if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                        WriteToLog(sRBAlogFile, "Exiting " + sExeFullPath);
                        System.Environment.Exit(0);
                    }
                    

                    // Reads the whole file into memory and closes it before searching.
                    StreamReader sr = new StreamReader(sCVlogPathActual);
                    //Read entire log into memory
                    string sLogTxt = sr.ReadToEnd();
                    sr.Close();
                    
                    //check for standard error 1
                    if(sLogTxt.Contains(sStandardErr_InsufficientPermissions) == true) 
                        {
                            WriteToLog(sRBAlogFile,"Found standard error: " + sStandardErr_InsufficientPermissions + " in log file: " + sCVlogPathActual);
                            int first = sLogTxt.IndexOf(sStandardErr_InsufficientPermissions);
                            // The quote starts 289 characters before the match and runs to one
                            // character past its end; e.g. a match at index 1000 gives before =
                            // 711 and length 1000 - 711 + 10 + 1 = 300 for the 10-character error
                            // string.
                            int before = first-289; //289 chars before txt we want in the log file
                            string sLogError1 = sLogTxt.Substring(before,first - before + sStandardErr_InsufficientPermissions.Length+1);
                            // Angle brackets are stripped from the quoted log text before it is
                            // logged and printed.
                            sLogError1 = sLogError1.Replace(">","");
                            sLogError1 = sLogError1.Replace("<","");
                            WriteToLog(sRBAlogFile, "Error Text from Log: " + sLogError1);
                            Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_CVDnotRunningLOGfail + vbLf + sEndVBscriptRBAstatus + vbLf +
                            vbStart + vbLf + sMsgFailSatus + vbLf + vbLf + "Log file: " + sCVlogPathActual + " contained this error: " + vbLf + sLogError1 
                            + vbLf + vbEnd);
                            
                            if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                            WriteToLog(sRBAlogFile, "Exiting " + sExeFullPath);
                            System.Environment.Exit(0);

                        }

                    //remove cr lf
                    
                    sLogTxt = sLogTxt.Replace("\r\n","");

                    //check for standard error 2
                    if (sLogTxt.Contains(sStandardErr_NoContactCommServe) == true) 
                        {
                            // Reports FAIL.LOG.HAS.ERR, the same code as the first error, but
                            // prints the fixed phrase instead of a quote from the log.
                            WriteToLog(sRBAlogFile, "Found standard error: " + sStandardErr_NoContactCommServe + " in log file: " + sCVlogPathActual);
                            Console.WriteLine(sStartVBscriptRBAstatus + vbLf +  sRBAstart_CVDnotRunningLOGfail + vbLf + sEndVBscriptRBAstatus + vbLf +
                            vbStart + vbLf + "Log file: " + sCVlogPathActual + " contained this error: " + vbLf + sStandardErr_NoContactCommServe
                            + vbLf + vbEnd);
                            
                            if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                            WriteToLog(sRBAlogFile, "Exiting " + sExeFullPath);
                            System.Environment.Exit(0);

                        }
                    //If you get here we could not determine what is wrong
                        Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_CVDnotRunningLOGnoerr + vbLf + sEndVBscriptRBAstatus + vbLf +
                            vbStart + vbLf + "---------------------------------------" + vbLf + "Found CV log " + sCVlogPathActual + " but did not find a known error in it." + vbLf + vbEnd);
                        // Reached only when the log exists and neither known error was found:
                        // FAIL.LOG.NO.ERR.
                        WriteToLog(sRBAlogFile, "Found CV log " + sCVlogPathActual + " but did not find a known error in it.");

                        if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                        WriteToLog(sRBAlogFile, "Exiting " + sExeFullPath);
                        System.Environment.Exit(0);
                }
                               
                
            }




            //-----
            if (bCheckVersionFilesPresent == true)
            {
                // For "10.0" the folder was already replaced before dispatch; for "9.0" the
                // version is appended to the base path ending in "\v", giving a folder ending in
                // "v9.0".
                WriteToLog(sRBAlogFile,"sVersionPassed= " + sVersionPassed);
                // Any other version leaves sInstallFilePath unchanged, so the check tests the base
                // path as it stands.
                if (sVersionPassed == "9.0") sInstallFilePath = sInstallFilePath + sVersionPassed;
                
                
                // Only the folder's existence is tested, not its contents.
                if (System.IO.Directory.Exists(sInstallFilePath))
                {
                    Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + "Found " + sInstallFilePath + vbLf + vbEnd);
                    WriteToLog(sRBAlogFile, "SUCCESS Install Path was found sInstallFilePath= " + sInstallFilePath);
                }
                else
                {
                    Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_FAIL + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + "Could *NOT* find " + sInstallFilePath + vbLf + vbEnd);
                    WriteToLog(sRBAlogFile, "FAIL Install Path was *NOT* found InstallFilePath= " + sInstallFilePath);
                }

                if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                WriteToLog(sRBAlogFile, "Exiting " + sExeFullPath );
                System.Environment.Exit(0);

            }

            if (bRunInstall == true)
            {
                //Check for version first
                if (sVersionPassed == "9.0") sInstallFilePath = sInstallFilePath + sVersionPassed;

                // Both the installer folder and the answer file from /FileCreate must exist; when
                // both are missing, only the folder is reported.
                if (!(System.IO.Directory.Exists(sInstallFilePath) && System.IO.File.Exists(sFileName)))
                {
                    //Arg Checks have failed, report what is missing
                    if (!System.IO.Directory.Exists(sInstallFilePath))
                    {
                        Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_FAILfiles + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + "Could *NOT* find:  " + sInstallFilePath + vbLf + vbEnd);
                    }
                    else
                    {
                        if (!System.IO.File.Exists(sFileName))
                        {
                            Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_FAILfiles + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + "Could *NOT* find:  " + sFileName + vbLf + vbEnd);
                        }
                        
                    }
                    if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                    WriteToLog(sRBAlogFile, "Exiting " + sExeFullPath );
                    System.Environment.Exit(0);
                   

                }


                if (sVersionPassed == "9.0")
                {
                    // Turns the "##" in the template into the version, e.g. "v##\QInstaller.exe"
                    // becomes "v9.0\QInstaller.exe".
                    sInstallFilePathWithEXE = sInstallFilePathWithEXE.Replace("##", sVersionPassed);
                    
                    Console.WriteLine("About to run " + sInstallFilePathWithEXE + sInstallFileParametersV9);
                    // runCmd first checks that the executable exists and returns a FAIL text
                    // instead of starting it when it does not; its output goes only to the log.
                    sThisCmdOutput = runCmd(sInstallFilePathWithEXE, sInstallFileParametersV9);
                    WriteToLog(sRBAlogFile,"Output from " + sInstallFilePathWithEXE + sInstallFileParametersV9);                    
                    WriteToLog(sRBAlogFile,sThisCmdOutput);
                }
                
                if (sVersionPassed == "10.0") 
                {
                    // The script exists only if the write during setup succeeded, since it is
                    // written only for version "10.0".
                    if (System.IO.File.Exists(sFileNameInstallV10Script))
                    {

                        WriteToLog(sRBAlogFile, "About to run " + sFileNameInstallV10Script);

                        try
                        {
                            // runCmdNoFileCheck reads standard output to the end, so this call
                            // returns only after the script closes its output; the script waits on
                            // the installer through start /wait.
                            runCmdNoFileCheck(sFileNameInstallV10Script, "", sRBAlogFile);

                        }
                        catch (Exception e)
                        {
                            WriteToLog(sRBAlogFile, "Caught exception " + e.ToString());
                        }
                    }
                    else
                    {
                        WriteToLog(sRBAlogFile, "Could not find " + sFileNameInstallV10Script + " cannot continue.");
                    }
                }
                if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                WriteToLog(sRBAlogFile, "Exiting " + sExeFullPath );
                System.Environment.Exit(0);

            }

            //-----
            if (bSetFWrule == true)
            {
                
                // Set true only when netsh reports the firewall enabled; bFWsucess starts true and
                // becomes false when any netsh result lacks "ok.".
                bool bAlloweFWrunOK = false;
                bool bFWsucess = true;
                string sResult = "";

                string sResult1 = "";
                string sResult2 = "";
                string sResult3 = "";
                
                WriteToLog(sRBAlogFile, "About to run " + sFWexe + sFWstateArg);
                // Queries the firewall state; the returned text begins with the command line
                // itself, followed by netsh's output.
                sResult = runCmdNoFileCheck(sFWexe, sFWstateArg, sRBAlogFile);
                WriteToLog(sRBAlogFile, sResult);
                // Splits on CRLF or LF so both line endings are handled.
                string[] lines = sResult.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                foreach (string line in lines)
                {

                    // Only the "operational mode" line is checked for "enable",
                    // case-insensitively; it is also logged with spaces removed.
                    if (line.ToLower().Contains("operational mode")) 
                        
                    {
                        WriteToLog(sRBAlogFile, "Firewall State: " + line.Replace(" ", "") + "<end of line>");

                        if (line.ToLower().Contains("enable")) bAlloweFWrunOK = true;
                    }
                }

                // A second, case-sensitive test: "enabled" anywhere in the output also counts as
                // enabled.
                if (sResult.Contains("enabled")) bAlloweFWrunOK = true;
                WriteToLog(sRBAlogFile, "Value of bFWenabled: " + bAlloweFWrunOK + " (True if Operationalmode=Enable.)");
                
                // && binds tighter than ||, so this reads (caption has none of 2003, 2008, 2012)
                // || debugger attached; under a debugger the branch always stops here with
                // FAIL.OS.
                if (!sOScaption.Contains("2003") && !sOScaption.Contains("2008") && !sOScaption.Contains("2012") || System.Diagnostics.Debugger.IsAttached )
                {
                    Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_OS + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + "Cannot continue. OS is neither 2003,2008,2012 ->" + sOScaption + vbLf + vbEnd);
                    WriteToLog(sRBAlogFile, "FAIL Cannot continue. OS is neither 2003,2008,2012->" + sOScaption);

                    if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                    WriteToLog(sRBAlogFile, "Exiting " + sExeFullPath );
                    System.Environment.Exit(0);
                }
                

                // A disabled firewall is reported as SUCCESS.NoFW and no rule is added.
                if (bAlloweFWrunOK == false)
                {
                    Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_PORTopen + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf +
                        "Windows Firewall not enabled , FW rule need not be set" + vbLf + vbEnd);
                    WriteToLog(sRBAlogFile, "Windows Firewall not enabled, FW rule need not be set");

                    if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                    WriteToLog(sRBAlogFile, "Exiting " + sExeFullPath );
                    System.Environment.Exit(0);
                }

                //Logic Read the OS caption and set appropriate add and delete exceptions

                if (sOScaption.Contains("2003"))
                {
                    Console.WriteLine("About to run " + sFWexe + sFWaddRule1);
                    sResult1 = runCmdNoFileCheck(sFWexe, sFWaddRule1, sRBAlogFile);
                    if (sResult1.ToLower().Contains("ok.")) { }
                    else bFWsucess = false;
                    WriteToLog(sRBAlogFile, "Executed " + sFWexe + sFWaddRule1);

                    Console.WriteLine("About to run " + sFWexe + sFWstateOFF2003);
                    sResult2 = runCmdNoFileCheck(sFWexe, sFWstateOFF2003, sRBAlogFile);
                    if (sResult2.ToLower().Contains("ok.")) { }
                    else bFWsucess = false;
                    WriteToLog(sRBAlogFile, "Executed " + sFWexe + sFWstateOFF2003);

                    Console.WriteLine("About to run " + sFWexe + sFWstateON2003);
                    sResult3 = runCmdNoFileCheck(sFWexe, sFWstateON2003, sRBAlogFile);
                    if (sResult3.ToLower().Contains("ok.")) { }
                    else bFWsucess = false;
                    WriteToLog(sRBAlogFile, "Executed " + sFWexe + sFWstateON2003);
                    
                }

                // Same three steps with advfirewall syntax; a 2012 caption follows this path and
                // never the 2003 one, since the two sets of strings do not overlap.
                if (sOScaption.Contains("2008") || sOScaption.Contains("2012"))
                {
                    Console.WriteLine("About to run " + sFWexe + sFWaddRule2);
                    sResult1 = runCmdNoFileCheck(sFWexe, sFWaddRule2, sRBAlogFile);
                    if (sResult1.ToLower().Contains("ok.")){} else bFWsucess = false;
            
                    Console.WriteLine("About to run " + sFWexe + sFWstateOFF);
                    sResult2 = runCmdNoFileCheck(sFWexe, sFWstateOFF, sRBAlogFile);
                    if (sResult2.ToLower().Contains("ok.")) { } else bFWsucess = false;
            
                    Console.WriteLine("About to run " + sFWexe + sFWstateON);
                    sResult3 = runCmdNoFileCheck(sFWexe, sFWstateON, sRBAlogFile);
                    if (sResult3.ToLower().Contains("ok.")) { } else bFWsucess = false;
                }

                WriteToLog(sRBAlogFile, sResult1);
                WriteToLog(sRBAlogFile, sResult2);
                WriteToLog(sRBAlogFile, sResult3);

                // The three outputs, each led by its command line, form the DATA section whether
                // the result is SUCCESS or FAIL.
                sRBAret = sResult1 + sResult2 + sResult3;

                if(bFWsucess == true)
                {
                    Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + sRBAret + vbLf + vbEnd);
                    WriteToLog(sRBAlogFile, "Firewall setting was successful! (Ok found for each NetSh cmd)");
                }
                else
                {
                    Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_FAIL + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + sRBAret + vbLf + vbEnd);
                    WriteToLog(sRBAlogFile, "Firewall setting was *NOT* successful!");
                }

                
                System.Environment.Exit(0);

            }

            if (bSQLcheck == true)
            {
                string sReason = "";

                // The SKU test comes first; a mismatch gives FAIL.SKU without checking the file or
                // the process.
                if (sServiceToCheck.ToLower() != sSQLonServer.ToLower()) //first check SKU
                {
                    sReason = "Server is not SKUd for Advanced Agent, $[Product Description:SKU:103486] returned: " + sSQLonServer + " * AdvancedAgent SKU is: \"" + sServiceToCheck + "\"";
                    Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_SQL + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + sReason + vbLf + vbEnd);
                    WriteToLog(sRBAlogFile, sRBAstart_SQL + " " + sReason);


                    if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                    WriteToLog(sRBAlogFile, "Exiting " + sExeFullPath );
                    System.Environment.Exit(0);
                }


                //second check that the file is there .complete is present, and sqlservr.exe is present
                bool sqlINVENTORYpresent = System.IO.File.Exists(sSQLinventory);
                bool sqlservricePresent = CheckProcess(sSQLservice);
                string sTaskList = ShowAllProcesses();

                // SUCCESS.SQL needs both the inventory file and a process named exactly sqlservr
                // (case-insensitive).
                if (sqlINVENTORYpresent == true && sqlservricePresent == true) 
                {
                    sReason = "Found file:" + sSQLinventory + " and process: " + sSQLservice;
                    Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_SQLinventoryRead + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + sReason + vbLf + vbEnd);
                    WriteToLog(sRBAlogFile, sRBAstart + " " + sReason);
                  
                }
                else //SQL process not found OR SQLinventory.Complete file not present 
                {
                    
                    // Builds the reason from whichever checks failed; when only the process is
                    // missing, the text starts with a line break.
                    sReason = ""; 
                    
                    if (sqlINVENTORYpresent == false) 
                        sReason = "Correct version of SQL could not be verified; file " + sSQLinventory + " was not found.";
                    
                    if (sqlservricePresent == false) 
                        sReason = sReason + vbLf + "Process " + sSQLservice.ToUpper() + " was not found in memory " + vbLf + "CurrentProcesses Found: " + vbLf +  sTaskList;
                                   
                    Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_sqlINVENTORYreadPROCESS + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + sReason + vbLf + vbEnd);
                    WriteToLog(sRBAlogFile, sRBAstart_sqlINVENTORYreadPROCESS + " " + sReason);
                    
                }
                if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                WriteToLog(sRBAlogFile, "Exiting " + sExeFullPath );
                System.Environment.Exit(0);
            }

            if (bIDcheck == true)
            {
                
                // The machine name is uppercased; a name shorter than 2 characters is reported as
                // FAIL.ID instead.
                string strHostName = System.Environment.MachineName.ToString().ToUpper();

                if (strHostName.Length < 2)
                {
                    Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_ID + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + " Could not get computer name" + vbLf + vbEnd);
                }
                else
                {
                    Console.WriteLine(sStartVBscriptRBAstatus + vbLf + sRBAstart_ID_SUCCESS + vbLf + sEndVBscriptRBAstatus + vbLf + vbStart + vbLf + strHostName + vbLf + vbEnd);
                }
                

                if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
                WriteToLog(sRBAlogFile, "Exiting " + sExeFullPath );
                System.Environment.Exit(0);

            }


        }

        /// <summary>
        /// Returns true when any running process name equals sProcess ignoring case: Contains plus
        /// equal length amounts to equality, so "cvd" matches "CVD" but not "cvd2" or "xcvd".
        /// </summary>
        public static bool CheckProcess(string sProcess)
        {
            bool bProcessFound = false;
            // A one-time snapshot; a process that starts or ends after this call is not seen.
            Process[] processlist = Process.GetProcesses();

            foreach (Process theprocess in processlist)
            {
                if (theprocess.ProcessName.ToLower().Contains(sProcess.ToLower()) && theprocess.ProcessName.Length == sProcess.Length)
                {
                    bProcessFound = true;
                }

            }
            return (bProcessFound);
        }

        /// <summary>
        /// Returns the name of every running process, each after a CRLF, following the literal
        /// "default", e.g. "default\r\nsvchost\r\nexplorer".
        /// </summary>
        public static string ShowAllProcesses()
        {
            string sTaskList = "default";
            Process[] processlist = Process.GetProcesses();

            foreach (Process theprocess in processlist)
            {
                
                sTaskList = sTaskList + "\r\n" + theprocess.ProcessName;

            }
            return (sTaskList);
        }

        /// <summary>
        /// Queries WMI for the operating system's Caption and returns the first one found; returns
        /// an empty string if the query yields no rows.
        /// </summary>
        public static string GetOSFriendlyName()
        {
            string result = string.Empty;
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
            foreach (ManagementObject os in searcher.Get())
            {
                result = os["Caption"].ToString();
                // Only the first result is used.
                break;
            }
            return result.ToString();
        }

        /// <summary>
        /// Returns true only when the service's status text is "running"; any exception, such as
        /// for an unknown service name, is swallowed and gives false.
        /// </summary>
        public static bool ServiceRunning(string serviceName, int timeoutMilliseconds)
        {

            ServiceController service = new ServiceController(serviceName);
            bool bRunning=false;
            try
            {
                TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);
                
                if (service.Status.ToString().ToLower() == "running") { bRunning = true; }
                
            }
            catch
            {

            }

            return (bRunning);
        }

        /// <summary>
        /// Writes the text plus a line break, appending when bAppendCurrent is true and overwriting
        /// otherwise; returns false after printing the exception when opening or writing fails.
        /// </summary>
        public static bool WriteToFile(string sFileName, string sInputText, bool bAppendCurrent)
        {
            try
            {
                StreamWriter SW;

                SW = new StreamWriter(sFileName, bAppendCurrent);

                SW.WriteLine(sInputText);
                SW.Close();

            }
            catch (Exception e)
            {
                Console.WriteLine("{0} Exception caught.", e);
                return (false);
            }
           
            return (true);
        }

        /// <summary>
        /// Appends one line "local date/time - text" to the log; a failure prints the exception on
        /// the console, where it mixes with the status output, and returns false.
        /// </summary>
        public static bool WriteToLog(string sFileName, string sInputText)
        {
            try
            {
                StreamWriter SW;

                SW = new StreamWriter(sFileName, true);

                SW.WriteLine(System.DateTime.Now.ToString() + " - " + sInputText);
                SW.Close();

            }
            catch (Exception e)
            {
                Console.WriteLine("{0} Exception caught.", e);
                return (false);
            }

            return (true);
        }

        //Runs command and returns result of cmd, only use if comand ends an instantly
        public static string runCmd(string sCmd1, string sArguments)
        {
            string sReturn = "0";
            string FAIL = "FAIL COULD-NOT-FIND-EXE ";

            if (System.IO.File.Exists(sCmd1) == true)
            {
                var process = new Process();

                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.FileName = sCmd1;
                process.StartInfo.Arguments = sArguments;

                try
                {
                    process.Start();
                    // ReadToEnd blocks until the child closes its output, so a command that stays
                    // running keeps this call waiting.
                    sReturn = process.StandardOutput.ReadToEnd();

                }
                catch (Exception e)
                {
                    Console.WriteLine("{0} Exception caught.", e);

                }
            }
            else
            {
                sReturn = FAIL + sCmd1 + " will execute next cmd (if any).";
            }
            return (sReturn);
        }

        //Runs command and returns result of cmd, only use if comand ends an instantly

        public static string runCmdNoFileCheck(string sCmd1, string sArguments, string sLog)
        {
            var process = new Process();

            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.FileName = sCmd1;
            process.StartInfo.Arguments = sArguments;

            try
            {
                process.Start();

            }
            catch (Exception e)
            {
                WriteToLog(sLog, "Exception caught: " + e.ToString());

            }
            
            // The result starts with the command line so callers and logs show what produced the
            // output, e.g. "\nnetsh firewall show state \n " followed by netsh's text; it blocks
            // until the child closes its output.
            return ("\n" + sCmd1  + sArguments + "\n " + process.StandardOutput.ReadToEnd());
        }

        /// <summary>
        /// Opens a fixed HKLM subkey for writing and returns true when that succeeds; otherwise it
        /// prints a FAIL line and ends the process with exit code 99.
        /// </summary>
        public static bool SQLonServer(string sTemp)
        {


            string sOut;
            try
            {
                // OpenSubKey returns null for a missing key, so Close then throws and lands in the
                // catch below, as an access error would.
                Microsoft.Win32.RegistryKey rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Gallerel\ICE", true);
                rKey.Close();
            }
            catch (Exception)
            {
                sOut = "FAIL HKLM\\SOFTWARE\\Gallerel\\ICE NOT found" + Environment.NewLine;

                Console.WriteLine(sOut);
                Console.WriteLine();

                if (Debugger.IsAttached)
                {
                    Console.ReadLine();
                }

                // Exit code 99, unlike the 0 used by every exit in Main.
                Environment.Exit(99);
            }
            return (true);
        }

    }
}
