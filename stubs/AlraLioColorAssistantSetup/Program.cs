// Stand-in for the colour assistant's AlraLioColorAssistantSetup.exe, which the launcher runs
// after the profile installer and which can't be had here: it installs the files of its own
// folder into the user's application data and prints where.
using System;
using System.IO;

namespace AlraLioColorAssistantSetup
{
    class Program
    {
        static void Main(string[] args)
        {
            string sourceFolder = AppDomain.CurrentDomain.BaseDirectory;
            string installFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AlraLioColorAssistant");
            Directory.CreateDirectory(installFolder);
            foreach (string file in Directory.GetFiles(sourceFolder))
            {
                File.Copy(file, Path.Combine(installFolder, Path.GetFileName(file)), true);
            }
            Console.WriteLine("AlraLioColorAssistant installed in " + installFolder);
        }
    }
}
