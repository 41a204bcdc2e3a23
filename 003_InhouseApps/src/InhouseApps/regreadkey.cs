/*
 * Reads one value under HKEY_LOCAL_MACHINE, given as a single backslash-separated path argument,
 * and prints the outcome between fixed RBA START/END markers for the calling batch file. The path
 * is split at its last backslash into subkey and value name. Any failure prints FAIL and exits
 * with code 99; success returns from Main normally, so the exit code is 0.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace ConsoleApplication1
{
    class Program
    {
        static void Main(string[] args)
        {
            string RBAOutputPass = "RBA START STATUS:" + Environment.NewLine + Environment.NewLine + "SUCCESS" + Environment.NewLine + Environment.NewLine + "RBA END STATUS:";
            string RBAOutputFail = "RBA START STATUS:" + Environment.NewLine + Environment.NewLine + "FAIL" + Environment.NewLine + Environment.NewLine + "RBA END STATUS:";
            string RBAStartData = "RBA START DATA:";
            string RBAEndData = "RBA END DATA:";
            string TheReturnedValue = "default-value";
            string TheValuePassed = "default";
            string ValueName = "default";
            string Hive = "default";
            // Separator for LastIndexOfAny, which locates the last backslash that divides the
            // subkey from the value name.
            char[] array = new char[] { '\\' };
            int k = 0;
            string[] args2 = Environment.GetCommandLineArgs();
            // GetCommandLineArgs puts the program itself at index 0, so only the first user
            // argument is kept; with no arguments TheValuePassed stays "default".
            foreach (string arg in args2)
            {
                if (k == 1)
                {
                    TheValuePassed = arg;
                }
                k++;
            }
            //Break apart the value passed via the batch file
            try
            {
                // For "SOFTWARE\Foo\Bar" the last backslash is at 12, giving Substring(13,
                // 16-1-12=3) = "Bar" and Hive "SOFTWARE\Foo". Without a backslash the index is -1,
                // so the whole string becomes ValueName and Hive is left unchanged.
                ValueName = TheValuePassed.Substring(TheValuePassed.LastIndexOfAny(array) + 1, (TheValuePassed.Length - 1 - TheValuePassed.LastIndexOfAny(array)));
                Hive = TheValuePassed.Replace(@"\" + ValueName, "");
            }
            catch (Exception e)
            {
                Console.WriteLine(RBAOutputFail);
                Console.WriteLine(Environment.NewLine + RBAStartData);
                Console.WriteLine(TheReturnedValue);
                Console.WriteLine(e.ToString());
                Console.WriteLine(RBAEndData);

                // Pauses only under a debugger so the console output stays visible.
                if (Debugger.IsAttached)
                {
                    Console.ReadLine();
                }

                Environment.Exit(99);
            }
            //Test to see if the registry key exists. If it is then move on.
            try
            {
                //Pass the variables into the registry path
                //if registry path contains " " then it is considered part of the reg path
                RegistryKey MySubKey = Registry.LocalMachine.OpenSubKey(Hive, true);
                //Pull value if exists
                TheReturnedValue = MySubKey.GetValue(ValueName).ToString();

                //Close key
                MySubKey.Close();

                //Output to STD Out
                Console.WriteLine(RBAOutputPass);
                Console.WriteLine(Environment.NewLine + RBAStartData);
                Console.WriteLine("Value Passed= " + TheValuePassed);
                Console.WriteLine(TheValuePassed + " = " + TheReturnedValue);
                //Format spacing
                Console.WriteLine();
                Console.WriteLine(RBAEndData);

                if (Debugger.IsAttached)
                {
                    Console.ReadLine();
                }
            }
            catch (Exception)
            {
                // A missing subkey makes OpenSubKey return null, and a missing value makes
                // GetValue return null; either way the next call throws and control lands here.
                TheReturnedValue = "FAIL " + TheValuePassed + " not found." + System.Environment.NewLine;
                Console.WriteLine(RBAOutputFail);
                Console.WriteLine(Environment.NewLine + RBAStartData);
                Console.WriteLine(TheReturnedValue);
                Console.WriteLine();
                Console.WriteLine(RBAEndData);

                if (Debugger.IsAttached)
                {
                    Console.ReadLine();
                }

                // Exit code 99 lets the batch file tell failure apart from the 0 returned on
                // success.
                Environment.Exit(99);
            }
        }
    }
}
