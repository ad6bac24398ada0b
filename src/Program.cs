using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using NationalInstruments.TestStand.TSUtils;
using NationalInstruments.TestStand.Interop.API;
using System.Collections.Generic;

using Win32Interop;

using Engine = NationalInstruments.TestStand.Interop.API.Engine;
using Utility = NationalInstruments.TestStand.Utility;

namespace SequenceFileExplorer
{
    //==========================================================================================
    //==========================================================================================
    // Program: The program's entry point. This class creates the main form, unless the program
    // was ran from the command line.
    //==========================================================================================
    static class Program
    {
        #region protected members

        #region fields

        /// the ITestStand COM engine variable
        private static Engine sEngine = null;
        /// <summary>
        /// Set to true only when arguments are left after parsing; the explorer window path leaves
        /// it false.
        /// </summary>
        private static bool sCommandLine = false;        
        private const string HelpFileDirectory = @"Doc\Help";
        private const string HelpFileName = "TSRef.chm";
        #endregion

        #region properties

        /// <summary>
        /// Returns a reference to the TestStand Engine object
        /// </summary>
        public static Engine Engine
        {
            get
            {
                return sEngine;
            }
        }
        /// <summary>
        /// Returns true if TestStand was launched from the command line
        /// </summary>
        public static bool CommandLine
        {
            get
            {
                return sCommandLine;
            }
        }
        #endregion

        #region methods

        [STAThread]
        static void Main(string[] args)
        {
            // Request TestStand mark us as one of its licensees.
		    IEngineInitializationSettings settings = new EngineInitializationSettingsClass();
            settings.SetInternalStartupOption(InternalStartupOptions.ISO_IMPLICIT_LICENSE_REQUEST, (ApplicationLicenses)200);
            // Main only sets the startup option. The real start-up runs in MainEntryPoint under
            // LaunchProtected, and any error it raises is reported through
            // MiscUtil.DisplayErrorMessage.
            Utility.LaunchTestStandApplicationInNewDomain.LaunchProtected(MainEntryPoint, args, "Sequence File Explorer", MiscUtil.DisplayErrorMessage, true);
        }
        static void MainEntryPoint(string[] args)
        {
            Win32Interop.INITCOMMONCONTROLSEX ctrls = new Win32Interop.INITCOMMONCONTROLSEX();
            ctrls.dwICC = 0xFF;
            WindowsFunction.InitCommonControlsEx(ctrls);
            ToolStripManager.VisualStylesEnabled = false;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // args is passed by ref, so the environment argument can be taken out here. That is
            // why an emptied array still opens the window below. This runs before the engine
            // is created, so the path is already set when the engine starts.
            string tsenvpath = Utility.TSHelper.ParseEnvironmentPathFromArgs(ref args, false /* doesn't throw exception */, null);
            if (tsenvpath != null && tsenvpath.Length > 0)
            {
                IEngineInitializationSettings settings = new EngineInitializationSettingsClass();
                settings.SetEnvironmentPath(tsenvpath);
            }

            // initialize the engine
            sEngine = new EngineClass();
            try
            {
                // If the license is refused, the process is ended at once with exit code 0. No
                // later cleanup runs on that path.
                sEngine.AcquireLicense((ApplicationLicenses)100, 6);
            }
            catch (COMException ex)
            {
                MessageBox.Show(ex.Message, RString("TITLE"));
                WindowsFunction.TerminateProcess(Process.GetCurrentProcess().Handle, 0);
            }

            // load the type palettes
            sEngine.LoadTypePaletteFilesEx(TypeConflictHandlerTypes.UTHT_AUTO | TypeConflictHandlerTypes.UTHT_AUTO_NO_VERSION_CHANGE, 0);

            // initialize the TestStand images
            TSImages.Initialize(sEngine);

            // Convert TestStand ui options into option settings for Sequence File Converter
            int option;
            // The prompt setting wins over the auto-increment value. The result is 2 when
            // prompting, 4 when the auto-increment value is 0, and 1 otherwise.
            if  (Program.Engine.StationOptions.TypeVersionAutoIncrementPromptOpt)
            {
                option = 2;
            }
            else if (Program.Engine.StationOptions.TypeVersionAutoIncrementOpt == 0)
            {
                option = 4;
            }
            else
            {
                option = 1;
            }

            // Both command-line and window runs share these conversion options, set once before
            // the mode is chosen.
            FormatConverter.ConversionOptions = new ConversionOptions(option, Program.Engine.StationOptions.TypeVersionAutoIncrementOpt, TypeConflictHandlerTypes.UTHT_AUTO | TypeConflictHandlerTypes.UTHT_AUTO_NO_VERSION_CHANGE);

            // With no arguments the window opens. Any remaining argument switches to command-line
            // mode.
            if (args.Length == 0)
            {
                Application.Run(new MainForm());
            }
            else // we are running from the command line
            {
                sCommandLine = true;

                // command line arguments
                bool help = false;
                bool recursive = false;
                bool updateversion = false;
                bool invalidarg = false;
                string format = string.Empty;
                string protectmode = string.Empty;
                string protectpassword = string.Empty;
                string filepath = string.Empty;
                string directorypath = string.Empty;

                foreach (string arg in args)
                {
                    // A leading dash marks an option; anything else must resolve to an existing
                    // directory or file.
                    if (arg.StartsWith("-", StringComparison.Ordinal))
                    {
                        if (arg.Length > 1)
                        {
                            // If arg is -recursive but there's already a file path, error
                            if (String.Equals(arg, "-recursive", StringComparison.OrdinalIgnoreCase))
                            {
                                // -recursive is rejected if repeated or if it follows a file path.
                                // A file path after -recursive is rejected where the path is read,
                                // so the order of the two does not matter.
                                if (recursive || filepath != string.Empty)
                                    invalidarg = true;
                                else
                                    recursive = true;
                            }
                            else if (String.Equals(arg, "-quiet", StringComparison.OrdinalIgnoreCase))
                            {
                                // A repeated -quiet is invalid. Turning prompts off also
                                // suppresses the "no files" messages shown after the scan.
                                if (FormatConverter.DisplayPrompts == false)
                                    invalidarg = true;
                                else
                                    FormatConverter.DisplayPrompts = false;
                            }
                            else if (String.Equals(arg, "-help", StringComparison.OrdinalIgnoreCase))
                            {
                                // -help may repeat, and it is checked before invalidarg, so help
                                // shows even when other arguments are bad.
                                help = true;
                            }
                            else if (String.Equals(arg, "-updateversion", StringComparison.OrdinalIgnoreCase))
                            {
                                updateversion = true;
                            }
                            else if (arg.StartsWith("-format:", StringComparison.OrdinalIgnoreCase))
                            {
                                // if there's already a format, throw an error
                                if (format != string.Empty)
                                    invalidarg = true;
                                else
                                    format = arg.ToLowerInvariant().Substring("-format:".Length);

                                // format cannot be empty
                                if (format == string.Empty)
                                    invalidarg = true;
                            }
                            else if (arg.StartsWith("-unlock:", StringComparison.OrdinalIgnoreCase))
                            {
                                // The list is comma separated, and every piece goes into the
                                // password cache. Repeated -unlock options add up. For example,
                                // "-unlock:a,b" adds "a" and "b".
                                string[] unlockPasswords = arg.Substring("-unlock:".Length).Split( new Char[] { ',' } );
                                foreach (string unlockPassword in unlockPasswords)
                                {
                                    FormatConverter.CachedPasswords.Add( unlockPassword );
                                }
                            }
                            else if (arg.StartsWith("-protect:", StringComparison.OrdinalIgnoreCase))
                            {
                                // The form is mode[:password]. For example, "-protect:edit:pw"
                                // gives mode "edit" and password "pw", while "-protect:disable"
                                // needs no password. A password that contains ':' splits into more
                                // than two parts, so it is dropped, and the argument is invalid
                                // unless the mode is disable.
                                string protectArg = arg.Substring("-protect:".Length);

                                // if there's no protection when there should be, throw an error
                                if (protectArg.Split(new Char[] {':'}).Length == 0)
                                    invalidarg = true;
                                else
                                {
                                    protectmode = protectArg.Split(new Char[] { ':' })[0].ToLowerInvariant();
                                    if (protectArg.Split(new Char[] { ':' }).Length == 2)
                                        protectpassword = protectArg.Split(new Char[] { ':' })[1];
                                    else
                                    // "-protect" always needs a password unless you're not protecting the file
                                    if (protectmode != "disable")
                                        invalidarg = true;

                                    // if the parameter is not disable, edit, or view, throw an error due to incorrect input
                                    if (!(protectmode == "disable" || protectmode == "edit" || protectmode == "view"))
                                        invalidarg = true;
                                }
                                
                            }
                            else
                                invalidarg = true;
                        }
                        else
                            invalidarg = true;

                    }
                    // if the path exists as dir
                    else if (Directory.Exists(arg))
                    {
                        // if the directorypath already declared...
                        // if the filepath already declared, also invalid (but no errors if quiet already defined)
                        if ((directorypath != string.Empty) || (filepath != string.Empty))
                            invalidarg = true;
                        else
                        {
                            directorypath = arg;
                        }
                    }
                    // if the path exists as dir but with a trailing character
                    else if (arg.Length > 0 && Directory.Exists(arg.Substring(0, arg.Length - 1)))
                    {
                        // if the directorypath already declared...
                        // if the filepath already declared, also invalid (but no errors if quiet already defined)
                        if ((directorypath != string.Empty) || (filepath != string.Empty))
                            invalidarg = true;
                        else
                        {
                            directorypath = arg.Substring(0, arg.Length - 1);
                        }
                    }
                    else if (File.Exists(arg))
                    {
                        // if filepath already declared, error. if dir already declared, error. If -recursive already declared, error
                        if ((filepath != string.Empty) || directorypath != string.Empty || recursive)
                            invalidarg = true;
                        else
                            filepath = arg;
                    }
                    else
                        invalidarg = true;
                }

                // If path isn't valid, or format isn't correct...invalid argument
                if (((directorypath == string.Empty) && (filepath == string.Empty)) || ((format == string.Empty) && (protectmode == string.Empty) && !(updateversion)))
                    invalidarg = true;

                // launch help if -help passed
                if (help)
                {
                    LinkToOnlineHelp helpForm = new LinkToOnlineHelp(Program.RString("DISPLAY_HELP"));
                    helpForm.ShowDialog();
                }
                else if (invalidarg)
                {
                    LinkToOnlineHelp helpForm = new LinkToOnlineHelp(Program.RString("INVALID_ARGUMENTS"));
                    helpForm.ShowDialog();
                }
                else
                {
                    // The wait cursor covers only the scan. Applying the changes happens after it
                    // is reset.
                    Cursor.Current = Cursors.WaitCursor;
                    List<ChangeListInfo> changeList;
                    if (recursive)
                        changeList = BuildDirectoryChangeListRecursively(format, protectmode, protectpassword, updateversion, directorypath);
                    else if (directorypath != string.Empty)
                        changeList = BuildDirectoryChangeList(format, protectmode, protectpassword, updateversion, directorypath);
                    else
                        changeList = BuildFileChangeList(format, protectmode, protectpassword, updateversion, filepath);
                    Cursor.Current = Cursors.Default;
                    // An empty list means nothing differs. A message is shown only when -quiet was
                    // not given.
                    if (changeList.Count > 0)
                    {
                        FormatConverter.ApplyChangeList(changeList);
                    }
                    else if (FormatConverter.DisplayPrompts)
                    {
                        if (filepath != string.Empty)
                            System.Windows.Forms.MessageBox.Show(Program.RString("NO_FILE"), Program.RString("UPDATE_COMPLETE"));
                        else
                            System.Windows.Forms.MessageBox.Show(Program.RString("NO_FILES"), Program.RString("UPDATE_COMPLETE"));
                    }// else don't do anything - silent, no changes
                }
            }
            // Both the window and the command-line paths reach this release. The image list is
            // freed before the engine is collected.
            TSImages.ReleaseImageList();

            // Force a sort of destruction of the Engine and release it.
            MiscUtil.DoSynchronousGCForCOMObjectDestruction();
            sEngine = null;
        }

        /// <summary>
        /// Returns the resource string from the engine.  This method is useful for looking up string resources for
        /// the SEQ_FILE_CONVERTER module.
        /// </summary>
        /// <param name="symbol">
        /// The resource key that uniquely identifies an entry in the resource file.
        /// </param>
        /// <returns>
        /// The string resource corresponding to the input symbol string.
        /// </returns>
        public static string RString(string symbol)
        {
            object ignore;
            // The symbol doubles as the default, so a missing key returns the key text itself.
            return Engine.GetResourceString("SEQ_FILE_CONVERTER", symbol, symbol, out ignore);
        }
        /// <summary>
        /// Opens the help topic for the Sequence File Explorer.
        /// </summary>
        public static void DisplayHelp()
        {
            // This builds <TestStand directory>\Doc\Help\TSRef.chm.
            string helpFile = Engine.TestStandDirectory;
            helpFile += "\\" + HelpFileDirectory;
            helpFile += "\\" + HelpFileName;
            TSHelpManager.DisplayHelpTopic(Engine, null, helpFile, 9700);
        }
        /// <summary>
        /// This method returns a list of all files in the input file path that need to be changed to match
        /// the specified arguments. 
        /// </summary>
        /// <param name="filePath">the path of the file to examine</param>
        /// <param name="format">the new format of the file</param>
        /// <param name="protectMode">the new protection mode of the file</param>
        /// <param name="protectPassword">the new password for the file</param>
        /// <param name="updateVersion">should the file be updated to the newest file version?</param>
        /// <returns>a list of ChangeListInfo objects detailing the file modifications</returns>
        public static List<ChangeListInfo> BuildFileChangeList(string format, string protectMode, string protectPassword, bool updateVersion, string filePath)
        {
            List<ChangeListInfo> returnValue = new List<ChangeListInfo>();

            try
            {
                // if the file is not of the right format by default, return without doing anything
                if (Path.GetExtension(filePath).Equals(".seq", StringComparison.OrdinalIgnoreCase) && Engine.IsCurrentSequenceFileVersion(filePath) <= 0)
                {
                    FileWritingFormats formatEnum = FormatConverter.ConvertFormatStringToFormat(format);
                    FileInformation fInfo = Engine.GetFileInformation(filePath);

                    // if a difference exists between the arguments and the file's settings, add an entry to the change list
                    if (((format != string.Empty && fInfo.FileWritingFormat != formatEnum) || (protectMode != string.Empty)) ||
                        (updateVersion && fInfo.GetFileFormatVersion() != MainForm.CurrentFileFormatVersion))
                        returnValue.Add(new ChangeListInfo(format, protectMode, protectPassword, filePath));
                }
            }
            catch (Exception)
            {
                // The file doesn't exist or isn't a sequence file ... just move on.
            }

            return returnValue;
        }
        /// <summary>
        /// This method returns a list of the files in a directory that need to be changed to match the 
        /// input arguments. Only the input directory is examined (the method is not recursive).
        /// </summary>
        /// <param name="format">the new format of the file</param>
        /// <param name="protectMode">the new protection mode of the file</param>
        /// <param name="protectPassword">the new password for the file</param>
        /// <param name="updateVersion">should the file be updated to the newest file version?</param>
        /// <param name="directoryPath">the path to the directory to examine for differences</param>
        /// <returns>a list of ChangeListInfo objects detailing the file modifications</returns>
        public static List<ChangeListInfo> BuildDirectoryChangeList(string format, string protectMode, string protectPassword, bool updateVersion, string directoryPath)
        {
            List<ChangeListInfo> returnValue = new List<ChangeListInfo>();

            // Only access-denied is swallowed; other directory errors reach the caller.
            try
            {
                // create a change list entry for each file in the directory
                foreach (string filePath in Directory.GetFiles(directoryPath))
                {
                    returnValue.AddRange(BuildFileChangeList(format, protectMode, protectPassword, updateVersion, filePath));
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Doesn't have proper permission to access the directory... nothing to do.
            }

            return returnValue;
        }
        /// <summary>
        /// This method returns a list of the files in a directory and all its subdirectories that need to be changed to match the 
        /// input arguments. 
        /// </summary>
        /// <param name="format">the new format of the file</param>
        /// <param name="protectMode">the new protection mode of the file</param>
        /// <param name="protectPassword">the new password for the file</param>
        /// <param name="updateVersion">should the file be updated to the newest file version?</param>
        /// <param name="directoryPath">the path to the directory to examine for differences</param>
        /// <returns>a list of ChangeListInfo objects detailing the file modifications</returns>
        public static List<ChangeListInfo> BuildDirectoryChangeListRecursively(string format, string protectMode, string protectPassword, bool updateVersion, string directoryPath)
        {
            List<ChangeListInfo> returnValue = new List<ChangeListInfo>();

            // add all files in the current directory
            returnValue.AddRange(BuildDirectoryChangeList(format, protectMode, protectPassword, updateVersion, directoryPath));

            // A subdirectory list that cannot be read skips only that branch; files already
            // gathered are kept.
            try
            {
                // create a change list entry for each file in the directory
                foreach (string dirPath in Directory.GetDirectories(directoryPath))
                {
                    returnValue.AddRange(BuildDirectoryChangeListRecursively(format, protectMode, protectPassword, updateVersion, dirPath));
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Doesn't have proper permission to access the directory... nothing to do.
            }
            return returnValue;
        }
        #endregion
        #endregion
    }

}
