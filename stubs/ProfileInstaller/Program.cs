// Stand-in for the maker's ProfileInstaller.exe, which the launcher runs and which can't be had
// here: it installs the colour profiles that lie beside it and logs the result in its working
// directory, the last tab-separated field of the line being the status that the launcher reads.
using System;
using System.IO;
using System.Linq;

namespace ProfileInstaller
{
    class Program
    {
        static void Main(string[] args)
        {
            string sourceFolder = AppDomain.CurrentDomain.BaseDirectory;
            string profileFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "icc");
            string status;
            try
            {
                string[] profiles = Directory.GetFiles(sourceFolder, "*.icc").Concat(Directory.GetFiles(sourceFolder, "*.icm")).ToArray();
                Directory.CreateDirectory(profileFolder);
                foreach (string profile in profiles)
                {
                    File.Copy(profile, Path.Combine(profileFolder, Path.GetFileName(profile)), true);
                }
                status = profiles.Length > 0 ? profiles.Length + " profile(s) installed successfully" : "No colour profile found";
            }
            catch (Exception e)
            {
                status = e.Message;
            }
            File.AppendAllText("ProfileInstaller.log", DateTime.Now.ToString("s") + "\t" + profileFolder + "\t" + status + Environment.NewLine);
        }
    }
}
