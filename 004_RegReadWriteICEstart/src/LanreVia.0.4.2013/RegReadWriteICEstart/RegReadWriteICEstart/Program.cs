/*
 * Checks for and optionally creates the HKLM\SOFTWARE\Rackspace\ICE registry key, reporting
 * results to a monitor through a fixed console text protocol. A mode is chosen from the
 * command-line arguments, then applied in order: READ checks that the key exists; BOTH stops if it
 * exists; WRITE or BOTH creates it and stamps ICEdate. Each outcome prints a status block
 * (SUCCESS, FAIL or FAIL.ICE.KEY) followed by a data block between the start and end data markers.
 * The exit code is 0 on success and 99 on any failure.
 */
using System;
using Microsoft.Win32;

namespace RegReadWriteICEstart
{
    class Program
    {
        static void Main(string[] args)
        {
            //RBA Monitor Recognized Commands:
            string successCommand = "RBA START STATUS:" + Environment.NewLine + Environment.NewLine + "SUCCESS" + Environment.NewLine + Environment.NewLine + "RBA END STATUS:";
            string failCommand = "RBA START STATUS:" + Environment.NewLine + Environment.NewLine + "FAIL" + Environment.NewLine + Environment.NewLine + "RBA END STATUS:";
            // Used only in BOTH mode, when the ICE key already exists and writing is refused.
            string failIceKEYCommand = "RBA START STATUS:" + Environment.NewLine + Environment.NewLine + "FAIL.ICE.KEY" + Environment.NewLine + Environment.NewLine + "RBA END STATUS:";
            string startDataCommand = "RBA START DATA:";
            string endDataCommand = "RBA END DATA:";
            // Each branch either appends to this text or replaces it, and the final value is
            // printed inside the data block.
            var theOutput = "default-value";
            // The default is lowercase, but every later test calls ToUpper, so running with no
            // arguments behaves as READ mode.
            var detectOperation = "read";
            
            //1st check for input argument(s).
            int flag = 0;
            // GetCommandLineArgs puts the program path first; the flag skips it so only real
            // arguments are inspected.
            foreach (var i in Environment.GetCommandLineArgs())
           {
               if (flag != 0)
               {
                   if (i.ToUpper().Contains("READ")) { detectOperation = "READ"; }
                   if (i.ToUpper().Contains("WRITE")) { detectOperation = "WRITE"; }
                   // The checks run in order and a later match overwrites an earlier one. For
                   // example, "readwrite" first sets READ, then WRITE, then BOTH. Later arguments
                   // also override earlier ones.
                   if (i.ToUpper().Contains("READWRITE")) { detectOperation = "BOTH"; }
               }
               flag = 1;
            }

            //Print which operation to do.
            theOutput = "Program started in " + detectOperation +" mode.";
            //Detect the current datetime.
            var currentDatetime = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();

            //If in Read mode
            if (detectOperation.ToUpper().Contains("READ"))
            {
                // Only "READ" (or the default) reaches this branch, because "BOTH" and "WRITE" do
                // not contain "READ".
                try
                {
                    RegistryKey iceKey = null;
                    //Try to open ICE key:
                    iceKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Rackspace\ICE",true);
                    theOutput = theOutput + Environment.NewLine + "SUCCESS HKLM\\SOFTWARE\\Rackspace\\ICE found";
                    // OpenSubKey returns null when the key is missing, so this Close throws and
                    // sends control to the catch block, which reports the failure. A permission
                    // error lands there as well.
                    iceKey.Close();

                    Console.WriteLine(successCommand);
                    Console.WriteLine(Environment.NewLine + startDataCommand);
                }
                catch (Exception ex)
                {
                    //If there is an error, then do nothing, and Print that ICE key wasn't found:
                    theOutput = "FAIL HKLM\\SOFTWARE\\Rackspace\\ICE NOT found" + Environment.NewLine;
                    Console.WriteLine(failCommand);
                    Console.WriteLine(Environment.NewLine + startDataCommand);
                    Console.WriteLine(theOutput);
                    Console.WriteLine();
                    Console.WriteLine(endDataCommand);
                    if (System.Diagnostics.Debugger.IsAttached)
                    {
                        // Waits for Enter only under a debugger so the output stays visible; a
                        // monitored run exits at once.
                        Console.ReadLine();
                    }
                    Environment.Exit(99);
                    //Stop all:
                }
            }
            //Print Console results then end or continue:
            if (detectOperation.ToUpper().Contains("READ"))
            {
                // This runs only after a successful read, since a failed read has already exited
                // with 99.
                Console.WriteLine(theOutput);
                Console.WriteLine();
                Console.WriteLine(endDataCommand);
            }
            if (detectOperation.ToUpper().Contains("BOTH"))
            {
                try
                {
                    RegistryKey iceKey = null;
                    //Try to open ICE key:
                    iceKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Rackspace\ICE", true);
                    theOutput = theOutput + Environment.NewLine + "HKLM\\SOFTWARE\\Rackspace\\ICE found";
                    iceKey.Close();

                    // The key exists, so BOTH mode refuses to overwrite it and exits with 99.
                    Console.WriteLine(failIceKEYCommand);
                    Console.WriteLine(Environment.NewLine + startDataCommand);
                    Console.WriteLine(theOutput);
                    Console.WriteLine();
                    Console.WriteLine(endDataCommand);
                    if (System.Diagnostics.Debugger.IsAttached)
                    {
                        Console.ReadLine();
                    }
                    Environment.Exit(99);
                    //Stop all:
                    
                }
                catch (Exception ex)
                {
                    //If there is an error, then do nothing, and Print that ICE key wasn't found:
                    theOutput = "Continuing Process since HKLM\\SOFTWARE\\Rackspace\\ICE NOT found" + Environment.NewLine;
                }
            }

            //If in Write or Both mode:
            if (detectOperation.ToUpper().Contains("WRITE") || detectOperation.ToUpper().Contains("BOTH"))
            {
                //Try to Write the ICE info and then exit out:
                try
                {
                    //First Check if it exists:
                    if (Registry.LocalMachine.OpenSubKey("SOFTWARE\\Rackspace", false) == null)
                    {
                        // Creating the parent key first lets the writable open on the next line
                        // return a key.
                        Registry.LocalMachine.CreateSubKey("SOFTWARE\\Rackspace");
                    }
                    RegistryKey rspaceKey = null;
                    rspaceKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Rackspace", true);

                    //Create a subkey named ICE:
                    theOutput = theOutput + Environment.NewLine + "SUCCESS " + rspaceKey.CreateSubKey("ICE").ToString() + " was created";


                    //Set a value in the registry:
                    RegistryKey iceKey = null;
                    iceKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Rackspace\ICE", true);
                    // The value is stored as a string in the current culture's short date and time
                    // format.
                    iceKey.SetValue("ICEdate", currentDatetime);
                    theOutput = theOutput + Environment.NewLine + "SUCCESS HKLM\\Software\\Rackspace\\ICE\\ICEdate was set to " + currentDatetime;

                    //Console Output:
                    Console.WriteLine(successCommand);
                    Console.WriteLine(Environment.NewLine + startDataCommand);
                    Console.WriteLine(theOutput);
                    Console.WriteLine();
                    Console.WriteLine(endDataCommand);
                    //Exit without a pause (Monitor is Running this)
                    Environment.Exit(0);


                }
                catch (Exception ex)
                {
                    // The full exception text, including its stack trace, goes into the data block
                    // for the monitor.
                    theOutput = "FAIL . An error occurred: " + Environment.NewLine + ex.ToString() + Environment.NewLine;
                    // A null key from OpenSubKey surfaces as a NullReferenceException, so that
                    // message gets an extra hint.
                    if (theOutput.Contains("Object reference not set to an instance of an object")) theOutput = theOutput + Environment.NewLine + " Could not find HKLM\\SOFTWARE\\Rackspace" + Environment.NewLine;
                    Console.WriteLine(failCommand);
                    Console.WriteLine(Environment.NewLine + startDataCommand);
                    Console.WriteLine(theOutput);
                    Console.WriteLine();
                    Console.WriteLine(endDataCommand);
                    if (System.Diagnostics.Debugger.IsAttached)
                    {
                        Console.ReadLine();
                    }
                    Environment.Exit(99);
                }
            }
            // Reached only in READ mode after success; the process then ends with exit code 0.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                Console.ReadLine();
            }
        }
    }
}
