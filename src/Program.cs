/*
 * Lets an administrator pick one of three runtimes installed at fixed folders under C:\Program
 * Files\Java and points the machine to it. Main first reports which folders exist, then, only when
 * the process runs elevated, asks for a choice until one whose folder exists is entered. The
 * matching Javafx method puts that bin folder first in the machine Path, sets JAVA_HOME and
 * rewrites the open command of both .jar file classes in HKEY_CLASSES_ROOT. The registry writes
 * under HKLM and HKCR are why the administrator check gates the whole flow.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading;
using Microsoft.Win32;
using System.IO;


namespace JavaFX11_12
{
    class Program
    {
       
        public static void Main(string[] args)
        {
            /*Function to see if user has admin rights*/
            bool IsAdministrator()
            {
                return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            }
       

            bool asking = true;
            // Runs before the administrator check, so missing runtimes are reported even when
            // nothing can be changed.
            JreNotFound();
            Console.Title = "JavaFX/JRE reg value";
            HardCodedMessage();
            if (IsAdministrator() == true)
            {

                JreFound();


                while (asking == true) {
                    Console.Write("Do you want to use JRE10, JRE11 or JRE12?");
                    Console.Write(Environment.NewLine + "(Enter jre10, jre11 or jre12): ");

                    string choice = Console.ReadLine();

                    // Matching is exact and case sensitive: "JRE10" or "jre10 " falls to the
                    // default branch and the question is asked again.
                    switch (choice)
                    {
                        case "jre10":
                            // When the folder is missing, asking stays true and the loop asks
                            // again, so it ends only after a choice whose folder exists.
                            if (Directory.Exists(@"C:\Program Files\Java\jre-10.0.2"))
                            {
                                UserMessage();
                                // Only the JRE 10 branch prints the red note about classes
                                // compiled for newer JDKs.
                                UserNote();
                                Console.WriteLine(Environment.NewLine + @"Setting JRE directory to C:\Program Files\Java\jre-10.0.2");
                                // The Javafx method returns only after CloseProgram has seen
                                // Enter; asking = false then ends the loop and Main falls through
                                // to its end.
                                Javafx10();
                                asking = false;
                            }
                            else Console.WriteLine("JRE-10 was not found!");
                            
                            break;
                        case "jre11":
                            if (Directory.Exists(@"C:\Program Files\Java\jre-11.0.2")) {
                                UserMessage();
                                Console.WriteLine(Environment.NewLine + @"Setting JRE directory to C:\Program Files\Java\jre-11.0.2");
                                Javafx11();
                                asking = false;

                            }
                            else Console.WriteLine("JRE-11 was not found!");
                            
                           
                            break;
                        case "jre12":
                            if (Directory.Exists(@"C:\Program Files\Java\jre12"))
                            {
                                UserMessage();
                                Console.WriteLine(Environment.NewLine + @"Setting JRE directory to C:\Program Files\Java\jre12");
                                if (Directory.Exists(@"C:\Program Files\Java\jre12"))
                                {
                                    Javafx12();
                                    asking = false;
                                }

                            }
                            else Console.WriteLine("JRE-12 was not found!");

                            break;

                        default:
                            Console.WriteLine(Environment.NewLine + "Invalid user input");
                                break;
                                

                    }



                }
            }
           


            // After a completed admin run this is false, so the program ends without the message.
            if (IsAdministrator() == false)
            {
                Console.Title = Environment.NewLine + "You didn't run this with administrator privileges";
                NotAdministratorMessage();
                ContactDeveloper();
                // Waits for input so the message stays readable before the window closes.
                Console.Read();
            }
           
           
            }


        /// <summary>
        /// Does not end the process itself: after the pause and Enter it returns to the Javafx
        /// method and then to Main, whose loop stops.
        /// </summary>
        private static void CloseProgram()
        {

            ContactDeveloper();
            Thread.Sleep(5000);
            Console.Write("Press <Enter> to exit... ");
            // ReadKey echoes each key and the loop discards everything until Enter.
            while (Console.ReadKey().Key != ConsoleKey.Enter) { }

    }
        
        private static void Javafx10()
        {
            // The literal holds no %name% references, so the expanded string equals the input.
            string javaPath = Environment.ExpandEnvironmentVariables(@"C:\Program Files\Java\jre-10.0.2\bin");
            SetMachinePath(javaPath);
            // JAVA_HOME gets the same bin folder that goes into Path, stored at machine scope.
            Environment.SetEnvironmentVariable("JAVA_HOME", javaPath, EnvironmentVariableTarget.Machine);


/*Sets the registry value for JavaFX */

            RegistryKey Java = Registry.ClassesRoot.CreateSubKey(@"jar_auto_file\shell\open\command");
            if (Java != null)
            {
                // The command runs javaw.exe, which has no console window, with -jar on the
                // clicked file ("%1") and passes any further arguments through %*.
                Java.SetValue("", "\"C:\\Program Files\\Java\\jre-10.0.2\\bin\\javaw.exe\" -jar \"%1\" %*");
                Java.Close();
            }


            // The same command goes under both jar_auto_file and jarfile, so the .jar class that
            // is in use launches the chosen runtime.
            RegistryKey JavaFile = Registry.ClassesRoot.CreateSubKey(@"jarfile\shell\open\command");
            if (JavaFile != null)
            {
                JavaFile.SetValue("", "\"C:\\Program Files\\Java\\jre-10.0.2\\bin\\javaw.exe\" -jar \"%1\" %*");
                JavaFile.Close();
            }



            CloseProgram();



        }



        private static void Javafx11()
        {
            
            // Same steps as Javafx10 with the jre-11.0.2 folder.
            string javaPath = Environment.ExpandEnvironmentVariables(@"C:\Program Files\Java\jre-11.0.2\bin");

            
                
            SetMachinePath(javaPath);
            Environment.SetEnvironmentVariable("JAVA_HOME", javaPath, EnvironmentVariableTarget.Machine);



/*Sets the registry value for JavaFX */

            RegistryKey jFile = Registry.ClassesRoot.CreateSubKey(@"jar_auto_file\shell\open\command");
            if (jFile != null)
            {
                jFile.SetValue("", "\"C:\\Program Files\\Java\\jre-11.0.2\\bin\\javaw.exe\" -jar \"%1\" %*");
                jFile.Close();
            }


            RegistryKey jFile2 = Registry.ClassesRoot.CreateSubKey(@"jarfile\shell\open\command");
            if (jFile2 != null)
            {
                jFile2.SetValue("", "\"C:\\Program Files\\Java\\jre-11.0.2\\bin\\javaw.exe\" -jar \"%1\" %*");
                jFile2.Close();
            }
            // Together with the pause in CloseProgram, this branch waits ten seconds before the
            // Enter prompt.
            Thread.Sleep(5000);
            CloseProgram();





        }

        private static void Javafx12()
        {
            // Same steps as Javafx10 with the jre12 folder, whose name has no patch version.
            string javaPath = Environment.ExpandEnvironmentVariables(@"C:\Program Files\Java\jre12\bin");
            
            
            SetMachinePath(javaPath);
            Environment.SetEnvironmentVariable("JAVA_HOME", javaPath, EnvironmentVariableTarget.Machine);




            /*Sets the registry value for JavaFX */

            RegistryKey Java = Registry.ClassesRoot.CreateSubKey(@"jar_auto_file\shell\open\command");
            if (Java != null)
            {
                Java.SetValue("", "\"C:\\Program Files\\Java\\jre12\\bin\\javaw.exe\" -jar \"%1\" %*");
                Java.Close();
            }

            RegistryKey JavaFile = Registry.ClassesRoot.CreateSubKey(@"jarfile\shell\open\command");
            if (JavaFile != null)
            {
                JavaFile.SetValue("", "\"C:\\Program Files\\Java\\jre12\\bin\\javaw.exe\" -jar \"%1\" %*");
                JavaFile.Close();
            }



            CloseProgram();








        }

        // Puts the bin folder in front of the machine path. The stored value is read and written
        // unexpanded, so references such as %SystemRoot% stay and user path entries are not copied
        // in. The three runtimes' bin folders are taken out first, so only the chosen one is left.
        // This writes the registry without telling open programs; the JAVA_HOME write after it does.
        private static void SetMachinePath(string bin)
        {
            // Entries are removed only on exact, case-sensitive match, so a variant such as a
            // trailing backslash stays in the list.
            string[] bins = { @"C:\Program Files\Java\jre-10.0.2\bin", @"C:\Program Files\Java\jre-11.0.2\bin", @"C:\Program Files\Java\jre12\bin" };
            RegistryKey environment = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment");
            // With no Path value the default "" splits into one empty entry, giving "bin;" after
            // the insert. Example: "C:\Windows;C:\Program Files\Java\jre-11.0.2\bin" with the JRE
            // 10 bin becomes "C:\Program Files\Java\jre-10.0.2\bin;C:\Windows".
            List<string> path = new List<string>(((string)environment.GetValue("Path", "", RegistryValueOptions.DoNotExpandEnvironmentNames)).Split(';'));
            path.RemoveAll(folder => Array.IndexOf(bins, folder) >= 0);
            path.Insert(0, bin);
            // Written as ExpandString so the unexpanded references read above still expand when
            // Path is used.
            environment.SetValue("Path", string.Join(";", path), RegistryValueKind.ExpandString);
            environment.Close();
        }

        /// <summary>
        /// Checks each folder on its own, so any number of the three messages may print.
        /// </summary>
        private static void JreNotFound()
        {
            if (Directory.Exists(@"C:\Program Files\Java\jre-10.0.2") == false)
            {
                Console.WriteLine("Uh oh! JRE 10 is not found!");
                Console.WriteLine("You can download JRE10 at https://files.example/java-jre/jre-10.0.2.7z");
            }

            if (Directory.Exists(@"C:\Program Files\Java\jre-11.0.2") == false)
            {

                Console.WriteLine("Uh oh! JRE 11 is not found!");
                Console.WriteLine("You can download JRE11 at https://files.example/java-jre/jre-11.0.2.7z");

            }
            if (Directory.Exists(@"C:\Program Files\Java\jre12") == false)
            {
                Console.WriteLine("Uh oh! JRE 12 is not found!");
                Console.WriteLine("You can download JRE12 at https://files.example/java-jre/jre12.7z");
            }


        }

        /// <summary>
        /// Mirrors JreNotFound with the opposite test, so each runtime appears in exactly one of
        /// the two lists.
        /// </summary>
        private static void JreFound()
        {
            if (Directory.Exists(@"C:\Program Files\Java\jre-10.0.2"))
            {

                Console.WriteLine("JRE 10 is available!");

            }

            if (Directory.Exists(@"C:\Program Files\Java\jre-11.0.2"))
            {
                Console.WriteLine("JRE 11 is available!");
            }
            if (Directory.Exists(@"C:\Program Files\Java\jre12"))
            {
                Console.WriteLine("JRE 12 is available!");
            }
        }

       

        private static void UserMessage()
        {
            Console.Write("Creating JavaFX Reg value");
        }

        private static void ContactDeveloper()
        {
            Console.WriteLine("If you need assistance or want to contact the developer for any reason, email me at: developer@mail.example");
        }

        private static void NotAdministratorMessage()
        {
            Console.WriteLine("This program was not run with administrator privileges. Please run this program as Administrator");
        }

        /// <summary>
        /// Centers the line in the console: the 56-character text in a 120-column window gets (120
        /// - 56) / 2 = 32 leading spaces; Math.Max gives zero padding when the window is narrower
        /// than the text.
        /// </summary>
        private static void HardCodedMessage()
        {
            string s = "All JRE Locations are hardcoded to C:\\Program Files\\Java";
            Console.Write(new string(' ', Math.Max(0, (Console.WindowWidth - s.Length) / 2)));
            Console.WriteLine(s);
        }

        private static void UserNote()
        {
            // The color is reset right after the line so later output returns to the default.
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine("\nJRE10 is not able to run any java applications that are compiled with JDK11 or above");
            Console.ResetColor();
        }


       

    }
    
}
