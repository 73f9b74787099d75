/*
 * Checks the first and later starts of the main form and the ini reader that keeps its options.
 * The first test reads the created database and ini files, the first-run flag, the title and tabs,
 * and the run counter in Options.ini after each Stop. The second tries IniFileWorker on a scratch
 * file, then edits intOutputJPEGQuality between restarts to see which value the form takes.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;
using static oblaria.Tests.TestProgram;

namespace oblaria.Tests
{
    public class StartTests
    {
        private static string OptionsIni { get { return Path.Combine(BaseFolder, "params", "Options.ini"); } }

        [Fact]
        public void First_start_opens_the_unregistered_window_on_tab_1_and_closing_counts_the_run()
        {
            MainForm main = Start(true);
            Assert.True(File.Exists(Path.Combine(BaseFolder, "database", "maindb2.db")));
            Assert.True(File.Exists(Path.Combine(BaseFolder, "params", "InitParams.ini")));
            Assert.True(main.isTheProgramRunTheFirstTime);
            OnUi(() =>
            {
                // The title ends with the unregistered marker.
                Assert.EndsWith("Evlalin Photo Collage Maker  (unregistered version)", main.Text);
                Assert.Same(Get<TabPage>(main, "tabPage1"), Get<TabControl>(main, "tabControl1").SelectedTab);
                // Only tabPage1 exists on a first start.
                Assert.Single(Get<TabControl>(main, "tabControl1").TabPages);
                Assert.True(Get<Button>(main, "button1").Enabled);
                Assert.Equal("Browse...", Get<Button>(main, "button1").Text);
            });
            Stop();
            IniFileWorker ini = new IniFileWorker(OptionsIni);
            // Closing the first run stores a run count of 1.
            Assert.Equal("1", ini.ReadValue("NumberOfRun", "Value"));
            // The stored ah value must differ from the fixed string compared here.
            Assert.NotEqual("a8CROavTaVUQEmZA5diNKjCzKjQT", ini.ReadValue("Options", "ah"));

            main = Start(false);
            Assert.False(main.isTheProgramRunTheFirstTime);
            Stop();
            // The second run raises the count to 2.
            Assert.Equal("2", new IniFileWorker(OptionsIni).ReadValue("NumberOfRun", "Value"));
        }

        [Fact]
        public void Ini_values_that_are_absent_read_as_empty_and_the_start_keeps_or_falls_back()
        {
            string file = Path.Combine(Path.GetTempPath(), "oblaria-tests", "t.ini");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // A scratch file with two sections, each holding one key.
            File.WriteAllText(file, "[A]\nkey=1\n[B]\nother=2\n");
            IniFileWorker ini = new IniFileWorker(file);
            // A missing key or a missing section reads as an empty string.
            Assert.Equal("", ini.ReadValue("A", "missing"));
            Assert.Equal("", ini.ReadValue("Missing", "key"));
            // These writes replace an existing key, add a key to an existing section and create
            // section C.
            ini.IniWriteValue("A", "key", "5");
            ini.IniWriteValue("B", "new", "x");
            ini.IniWriteValue("C", "c", "y");
            Assert.Equal("5", ini.ReadValue("A", "key"));
            Assert.Equal("2", ini.ReadValue("B", "other"));
            // Section and key names match regardless of case.
            Assert.Equal("x", ini.ReadValue("b", "NEW"));
            Assert.Equal("y", ini.ReadValue("C", "c"));

            // One first start and stop leave an Options.ini to edit.
            Start(true);
            Stop();
            new IniFileWorker(OptionsIni).IniWriteValue("BaseOfImages", "intOutputJPEGQuality", "70");
            // A numeric quality is kept as written.
            Assert.Equal(70, Start(false).intOutputJPEGQuality);
            Stop();
            new IniFileWorker(OptionsIni).IniWriteValue("BaseOfImages", "intOutputJPEGQuality", "high");
            // A non-numeric value gives 90, while an empty value below gives 95.
            Assert.Equal(90, Start(false).intOutputJPEGQuality);
            Stop();
            new IniFileWorker(OptionsIni).IniWriteValue("BaseOfImages", "intOutputJPEGQuality", "");
            MainForm main = Start(false);
            Assert.Equal(95, main.intOutputJPEGQuality);
            Stop();
        }
    }
}
