/*
 * Copies the profile installer and color assistant setup files from folders under the current
 * working directory into fixed folders under C:/ZenviraSetup, then runs ProfileInstaller.exe
 * hidden and waits for it. Its outcome is read from the last line of ProfileInstaller.log, and
 * only on success is AlraLioColorAssistantSetup.exe run. Each failure path shows an error box,
 * calls RemoveCopyFolder and returns, and the success path also ends with RemoveCopyFolder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ZenteRa
{
    class Program
    {
        private static void RemoveCopyFolder()
        {
            // An IOException is rethrown, so a failed deletion ends the caller with an exception
            // rather than being ignored.
            try
            {
                if (Directory.Exists("C:/ZenviraSetup/Garnelia_AlraLioColorAssistantSetup"))
                {
                    Directory.Delete("C:/ZenviraSetup/Garnelia_AlraLioColorAssistantSetup", true);
                }
                if (Directory.Exists("C:/ZenviraSetup/Garnelia_ProfileInstaller"))
                {
                    Directory.Delete("C:/ZenviraSetup/Garnelia_ProfileInstaller", true);
                }
                // This log is in the source folder beside the working directory, not in the copy,
                // which the deletes above already removed.
                if(File.Exists(Directory.GetCurrentDirectory() + "\\Garnelia_ProfileInstaller\\ProfileInstaller.log"))
                {
                    File.Delete(Directory.GetCurrentDirectory() + "\\Garnelia_ProfileInstaller\\ProfileInstaller.log");
                }
            }
            catch (System.IO.IOException e)
            {
                throw e;
            }
        }
        static void Main(string[] args)
        {
            // Sources resolve against the current working directory, not the executable's own
            // location.
            string installFolder = Path.Combine(Directory.GetCurrentDirectory(), "Garnelia_ProfileInstaller");
            string colorSetupFolder = Path.Combine(Directory.GetCurrentDirectory(), "Garnelia_AlraLioColorAssistantSetup");
            string copy_installFolder = "C:/ZenviraSetup/Garnelia_ProfileInstaller";
            string copy_colorSetupFolder = "C:/ZenviraSetup/Garnelia_AlraLioColorAssistantSetup";

            // CreateDirectory also makes C:/ZenviraSetup when missing and does nothing for folders
            // that already exist.
            Directory.CreateDirectory(copy_installFolder);
            Directory.CreateDirectory(copy_colorSetupFolder);
            // copy install folder
            try
            {
                if (Directory.Exists(installFolder))
                {
                    // Only top-level files are copied; subfolders are skipped. A missing source
                    // folder copies nothing, and the executable check further down then reports
                    // it.
                    string[] fileNames = Directory.GetFiles(installFolder);
                    foreach (string file in fileNames)
                    {
                        string name = Path.GetFileName(file);
                        string copy_destPath = Path.Combine(copy_installFolder, name);
                        // Overwrite is true so files left by an earlier run are replaced.
                        File.Copy(file, copy_destPath, true);
                    }
                }
                if (Directory.Exists(colorSetupFolder))
                {
                    string[] fileNames = Directory.GetFiles(colorSetupFolder);
                    foreach (string file in fileNames)
                    {
                        string name = Path.GetFileName(file);
                        string copy_destPath = Path.Combine(copy_colorSetupFolder, name);
                        File.Copy(file, copy_destPath, true);
                    }
                }
            }
            catch
            {
                // Any copy error, not only IO errors, lands here.
                MessageBox.Show("Failed to copy setup files", "Install Result", MessageBoxButtons.OK, MessageBoxIcon.Error);
                RemoveCopyFolder();
                return;

            }
            

            if (!File.Exists(Path.Combine(copy_installFolder, "ProfileInstaller.exe")))
            {
                MessageBox.Show("Not found ProfileInstaller.exe", "Install Result", MessageBoxButtons.OK, MessageBoxIcon.Error);
                RemoveCopyFolder();
                return;
            }

            // The working directory is the copy folder, where ProfileInstaller.log is looked for
            // afterwards.
            var proc = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = Path.GetFullPath(Path.Combine(copy_installFolder, "ProfileInstaller.exe")),
                    WorkingDirectory = copy_installFolder,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = false
                }
            };
            proc.Start();
            // The exit code is not read; success is judged only from the log.
            proc.WaitForExit();
            if (File.Exists(Path.Combine(copy_installFolder, "ProfileInstaller.log")))
            {
                // Only the last field of the last line is used, e.g. "x\ty\tProfile installed
                // successfully" splits into three fields and the check below sees "Profile
                // installed successfully".
                string[] outputMsg = File.ReadLines(Path.Combine(copy_installFolder, "ProfileInstaller.log")).Last().Split('\t');
                // Contains is case-sensitive, so "Successfully" would take the failure branch.
                if (outputMsg.Last<string>().Contains("successfully"))
                {
                    if (!File.Exists(Path.Combine(copy_colorSetupFolder, "AlraLioColorAssistantSetup.exe")))
                    {
                        MessageBox.Show("Not found AlraLioColorAssistantSetup.exe", "Install Result", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        RemoveCopyFolder();
                        return;
                    }
                    // No working directory is set, so this setup inherits this process's current
                    // directory.
                    var proc2 = new Process
                    {
                        StartInfo = new ProcessStartInfo
                        {
                            FileName = Path.GetFullPath(Path.Combine(copy_colorSetupFolder, "AlraLioColorAssistantSetup.exe")),
                            WindowStyle = ProcessWindowStyle.Hidden,
                            CreateNoWindow = false
                        }
                    };
                    proc2.Start();
                    // Its exit code is not checked; the copies are removed either way.
                    proc2.WaitForExit();
                }
                else
                {
                    // The installer's own last log field is shown as the error text.
                    MessageBox.Show(outputMsg.Last<string>(), "Install Result", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    RemoveCopyFolder();
                    return;
                }
            }
            else
            {
                MessageBox.Show("Not found ProfileInstaller.log", "Install Result", MessageBoxButtons.OK, MessageBoxIcon.Error);
                RemoveCopyFolder();
                return;
            }
            RemoveCopyFolder();
        }
    }
}
