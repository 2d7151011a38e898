/*
 * Copies the stub setup folders into a fresh temporary folder, runs the built launcher there under
 * mono, and checks what it installed and whether a result box appeared. The success test leaves
 * any box up, so a box would make the launcher time out. The failure theory deletes one setup
 * file, dismisses boxes, and expects a box, no colour assistant and no folder left under
 * C:/ZenviraSetup.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ZenteRa.Tests
{
    // Runs the built launcher under mono in a copy of stubs/setup, as its users start it.
    public class LauncherTests
    {
        /// <summary>
        /// From an output folder such as tests/bin/Debug/&lt;framework&gt;/, four steps up reach
        /// the folder that holds src and stubs.
        /// </summary>
        static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));

        static string NewSetupFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "zentera-" + Guid.NewGuid().ToString("N"));
            // Only the direct subfolders of stubs/setup are copied, one level deep.
            foreach (string setupFolder in Directory.GetDirectories(Path.Combine(Root, "stubs/setup")))
            {
                string copy = Directory.CreateDirectory(Path.Combine(folder, Path.GetFileName(setupFolder))).FullName;
                foreach (string file in Directory.GetFiles(setupFolder))
                {
                    File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
                }
            }
            return folder;
        }

        static int Xdotool(string arguments)
        {
            using var xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { RedirectStandardOutput = true });
            xdotool.WaitForExit();
            return xdotool.ExitCode;
        }

        // Dismisses every "Install Result" box when dismissBoxes is set, else leaves it up, so
        // that the launcher runs out of time.
        static (int ExitCode, bool BoxShown) RunLauncher(string folder, bool dismissBoxes)
        {
            var start = new ProcessStartInfo("mono", Path.Combine(Root, "src/bin/Debug/net48/ZenteRa.exe")) { WorkingDirectory = folder };
            // Mono maps LocalApplicationData to XDG_DATA_HOME, so the stubs install under
            // folder/data.
            start.Environment["XDG_DATA_HOME"] = Path.Combine(folder, "data");
            using var launcher = Process.Start(start);
            bool boxShown = false;
            // This waits up to 120 × 500 ms, about a minute, checking for a box every half second.
            for (int i = 0; i < 120 && !launcher.WaitForExit(500); i++)
            {
                if (dismissBoxes && Xdotool("search --name \"Install Result\"") == 0)
                {
                    boxShown = true;
                    // Return goes to the focused window, which closes the box when it has focus.
                    Xdotool("key Return");
                }
            }
            // Killing the process before failing leaves no stray launcher running.
            if (!launcher.HasExited)
            {
                launcher.Kill();
                Assert.Fail("The launcher did not exit.");
            }
            return (launcher.ExitCode, boxShown);
        }

        [Fact]
        public void InstallsProfileAndColourAssistant()
        {
            string folder = NewSetupFolder();

            var (exitCode, _) = RunLauncher(folder, false);

            Assert.Equal(0, exitCode);
            Assert.True(File.Exists(Path.Combine(folder, "data/icc/display.icc")));
            Assert.True(File.Exists(Path.Combine(folder, "data/AlraLioColorAssistant/AlraLioColorAssistantSetup.exe")));
            // On Linux "C:/ZenviraSetup" is not rooted, so it lies inside folder, the launcher's
            // working directory; the folder must exist or GetDirectories throws.
            Assert.Empty(Directory.GetDirectories(Path.Combine(folder, "C:/ZenviraSetup")));
        }

        [Theory]
        [InlineData("Garnelia_ProfileInstaller/display.icc")]
        [InlineData("Garnelia_ProfileInstaller/ProfileInstaller.exe")]
        [InlineData("Garnelia_AlraLioColorAssistantSetup/AlraLioColorAssistantSetup.exe")]
        public void ReportsFailedInstallAndCleansUp(string missingFile)
        {
            string folder = NewSetupFolder();
            // With display.icc gone, for example, the profile installer logs "No colour profile
            // found".
            File.Delete(Path.Combine(folder, missingFile));

            var (_, boxShown) = RunLauncher(folder, true);

            Assert.True(boxShown);
            Assert.False(Directory.Exists(Path.Combine(folder, "data/AlraLioColorAssistant")));
            Assert.Empty(Directory.GetDirectories(Path.Combine(folder, "C:/ZenviraSetup")));
        }
    }
}
