using System;
using System.IO;
using System.Text;
using System.Linq;

namespace ConsoleApplication2
{
    class Program
    {
        static void Main(string[] args)
        {
            // Read Command line Parameters
            bool SFCOn = true ;
            bool ShowErrorsOnly = false ;
            string ErrorsNone = "--no errors--" ;
            string NewLine = "\r\n";
            string cpContent ;
            string fileContent ;
            cpContent = "RBA START STATUS:" + NewLine + NewLine + "SUCCESS" + NewLine + NewLine + "RBA END STATUS:";
            string cpStart = "RBA START DATA:";
            string cpEnd = "RBA END DATA:";
            foreach (string cmdLineParam in Environment.GetCommandLineArgs())
            { 
                // If SFC:OFF passed in, do not show the full file contents on the console
                if (cmdLineParam.ToLower().Contains("/sfc:off")) SFCOn = false;
                // If we only want to show the errors, set ShowErrorsOnly to true.
                if (cmdLineParam.ToLower().Contains("/errorsonly:on")) ShowErrorsOnly = true;
            }
            // Get the directory where the program report is running from
            var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Create String Builder objects to hold two reports
            StringBuilder FileContentsSB; // file contents and the full path name
            StringBuilder ErrorsSB; // just the errors from the files and file name where error was found
            FileContentsSB = new StringBuilder() ;
            ErrorsSB = new StringBuilder() ;
            // First go through each file, and add the errors to the ErrorsSB stringbuilder, along with filename
            foreach (var fErr in d.GetFiles("*.txt"))
            {
                fileContent = ErrorContents(d.ToString() + fErr.Name, ErrorsNone);
                if (ShowErrorsOnly == false) ErrorsSB.AppendLine("*** Errors from " + fErr.Name + " ***");
                if (ShowErrorsOnly == false) ErrorsSB.AppendLine(fileContent);
                // If there was an error in the file, then include the filename and contents in the errors report (Errors only report)
                if ((ShowErrorsOnly == true) && (!fileContent.Contains(ErrorsNone)) )
                {
                    ErrorsSB.AppendLine("*** Errors from " + fErr.Name + " ***");
                    ErrorsSB.AppendLine(fileContent);
                }
            }
            // Now go through all the files again, and this time add the entire file to the other stringbuilder
            foreach (var fFull in d.GetFiles("*.txt"))
            {
                FileContentsSB.AppendLine("*** Contents of "+ d.ToString() +  fFull.Name + " ***");
                FileContentsSB.AppendLine(FileContents(d.ToString()+ fFull.Name));
            }
            if (ShowErrorsOnly == true && ErrorsSB.Length.ToString() == "0") ErrorsSB.AppendLine("No errors found.") ;
            try
            {
                StreamWriter mySW = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory+"\\LogReport.html");
                mySW.WriteLine("<pre>");
                mySW.WriteLine(ErrorsSB.ToString());
                mySW.WriteLine("<hr>");
                mySW.WriteLine(FileContentsSB.ToString());
                mySW.Close();

                Console.WriteLine(cpContent);
                Console.WriteLine(cpStart);
                Console.WriteLine(ErrorsSB.ToString());
                Console.WriteLine();
                if ( SFCOn ) Console.WriteLine(FileContentsSB.ToString());
                Console.WriteLine(cpEnd);
                if (System.Diagnostics.Debugger.IsAttached) Console.ReadLine();
            }
            catch (Exception e)
            {
                Console.WriteLine("{0} Exception caught.", e);
            }
        }

	public static string FileContents(string FileNameAndPath)
	{
		StreamReader myStreamReader = new StreamReader(FileNameAndPath);
		string Contents = myStreamReader.ReadToEnd();
		myStreamReader.Close();
		return Contents;
	}

	public static string ErrorContents(string FileNameAndPath, string ErrorFreeMsg)
	{
		StreamReader myStreamReader = new StreamReader(FileNameAndPath);
		string line = null;
		var FileContentsWithErrors = new StringBuilder();
		while ((line = myStreamReader.ReadLine()) != null) {
			string lineToLower = line.ToLower();
			if ( ( lineToLower.IndexOf("fail")>=0 | lineToLower.IndexOf("error") >=0 ))
			{
			  FileContentsWithErrors.AppendLine(line);
			}
		}
        myStreamReader.Close() ;
        if (FileContentsWithErrors.Length == 0) FileContentsWithErrors.AppendLine(ErrorFreeMsg);
		return FileContentsWithErrors.ToString();
	}
    }
}
