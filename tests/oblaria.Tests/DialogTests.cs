/*
 * Drives the running main window through its menu click handlers and checks the dialogs they open.
 * The tests cover the Options dialog and what it writes to Options.ini, the choice of a language
 * pack saved in InitParams.ini, a registration key stored in the current user's registry, the
 * About box, and the version comparison behind the update check. Each test opens a dialog by
 * calling a handler by name, fills in or inspects the form in a callback and closes it with a
 * chosen DialogResult. It then checks the files, registry or fields left behind, and several tests
 * start the program a second time to prove the saved state is read back.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using static oblaria.Tests.TestProgram;

namespace oblaria.Tests
{
    /// <summary>
    /// Options, language, registration key, About and the update check.
    /// </summary>
    public class DialogTests
    {
        private static string OptionsIni { get { return Path.Combine(BaseFolder, "params", "Options.ini"); } }

        [Fact]
        public void Options_opens_with_the_present_values_and_OK_saves_the_changes_while_Cancel_keeps_them()
        {
            MainForm main = Start(true);
            OpenAndAnswer(() => Call(main, "toolStripMenuItem1_Click", main, EventArgs.Empty), "Options", form =>
            {
                Options options = (Options)form;
                // The sliders open at 85 and 95 here. The second start below expects 70, which
                // shows the values come from what was saved.
                Assert.Equal(85, options.colorSlider1.Value);
                Assert.Equal(95, options.colorSlider2.Value);
                options.colorSlider1.Value = 70;
                options.colorSlider2.Value = 80;
                options.panel_cropColor.BackColor = Color.FromArgb(255, 0, 0);
                options.radioButton_pad.Checked = true;
            }, DialogResult.OK);
            IniFileWorker ini = new IniFileWorker(OptionsIni);
            // Expected, in order: slider1 70 as long_Save_CashQuality, slider2 80 as
            // intOutputJPEGQuality, the red and green parts (255 and 0) of the crop colour, and 1
            // for the pad import type.
            Assert.Equal(new[] { "70", "80", "255", "0", "1" }, new[] { ini.ReadValue("BaseOfImages", "long_Save_CashQuality"), ini.ReadValue("BaseOfImages", "intOutputJPEGQuality"),
                ini.ReadValue("AdditionalOptions", "intBackColor_R"), ini.ReadValue("AdditionalOptions", "intBackColor_G"), ini.ReadValue("AdditionalOptions", "intTypeOfImport") });
            Stop();

            main = Start(false);
            // The flag is awaited before the snapshot of Options.ini, so the file is read after
            // that start-up step is done.
            PumpUntil(() => main.bool_isUpdateUatoChecked);
            string saved = File.ReadAllText(OptionsIni);
            OpenAndAnswer(() => Call(main, "toolStripMenuItem1_Click", main, EventArgs.Empty), "Options", form =>
            {
                Options options = (Options)form;
                Assert.Equal(70, options.colorSlider1.Value);
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), options.panel_cropColor.BackColor.ToArgb());
                Assert.True(options.radioButton_pad.Checked);
                options.colorSlider1.Value = 20;
            }, DialogResult.Cancel);
            // Cancel keeps 70 although the slider was moved to 20, and the file stays byte for
            // byte as it was.
            Assert.Equal(70, main.long_Save_CashQuality);
            Assert.Equal(saved, File.ReadAllText(OptionsIni));

            // A folder is added first, so that the switch to another base below can be seen to
            // empty the folder list.
            AddFolder(main, WriteLibrary("options", 1, 10));
            string other = Path.Combine(Path.GetTempPath(), "oblaria-tests", "other base");
            // Leftovers from an earlier run are removed, so the existence check below proves the
            // OK created the database.
            if (Directory.Exists(other)) Directory.Delete(other, true);
            OpenAndAnswer(() => Call(main, "toolStripMenuItem1_Click", main, EventArgs.Empty), "Options", form =>
            {
                ((Options)form).radioButton2.Checked = true;
                ((Options)form).label_SelectedFolder.Text = other;
            }, DialogResult.OK);
            // Choosing radioButton2 with a folder makes a new database there and leaves the folder
            // list empty.
            Assert.True(File.Exists(Path.Combine(other, "database", "maindb2.db")));
            Assert.Equal(0, OnUi(() => Get<CheckedListBox>(main, "checkedListBox1").Items.Count));
            Stop();
        }

        [Fact]
        public void A_second_language_pack_is_listed_and_chosen_for_the_next_start()
        {
            // The pack is written beside the program before the start so the Language menu lists
            // it. The finally block deletes it again so that other tests find only English.
            string pack = Path.Combine(ExeFolder, "Deutsch.xml");
            File.WriteAllText(pack, "<LanguagePack Name=\"Deutsch\" Caption=\"Deutsch\" ShortName=\"DE\"><Text Key=\"dlg_Browse\">Durchsuchen...</Text></LanguagePack>");
            try
            {
                MainForm main = Start(true);
                ToolStripItem[] items = OnUi(() => Get<ToolStripMenuItem>(main, "languageЯзыкToolStripMenuItem").DropDownItems.Cast<ToolStripItem>().ToArray());
                Assert.Equal(new[] { "Deutsch", "English" }, items.Select(i => i.Text).ToArray());
                OpenAndAnswer(() => items[0].PerformClick(), "ChangeLanguageCloseNotify", form =>
                {
                    Control bar = form.Controls.OfType<StatusBar>().Single();
                    // Every visible control except the status bar must fit inside the client area
                    // above the bar, and every button must be wider than its text in its own font.
                    // c.Text names the control that fails.
                    Assert.All(form.Controls.Cast<Control>().Where(c => c.Visible && c != bar), c => Assert.True(c.Right <= form.ClientSize.Width && c.Bottom <= bar.Top
                        && (!(c is Button) || TextRenderer.MeasureText(c.Text, c.Font).Width < c.Width), c.Text));
                }, DialogResult.Abort);
                Assert.Equal("Deutsch", new IniFileWorker(Path.Combine(BaseFolder, "params", "InitParams.ini")).ReadValue("Language", "Name"));
                Stop();
                main = Start(false);
                // After the restart, button1 shows the Deutsch text for dlg_Browse. mm1File, which
                // the pack lacks, reads as the key itself rather than the English text, because
                // only the chosen pack's texts are used.
                Assert.Equal("Durchsuchen...", OnUi(() => Get<Button>(main, "button1").Text));
                Assert.Equal("mm1File", main.GS("mm1File"));
                Stop();
            }
            finally
            {
                File.Delete(pack);
            }
        }

        [Fact]
        public void A_key_is_stored_for_the_next_start_which_stays_unregistered_and_an_empty_one_is_not()
        {
            // RegistrationKeyPath begins with a backslash, so this gives a full HKEY_CURRENT_USER
            // path that Registry.GetValue accepts.
            string path = Registry.CurrentUser.Name + EnterRegistrationKey.RegistrationKeyPath;
            MainForm main = Start(true);
            OpenAndAnswer(() => Call(main, "toolStripMenuItem10_Click", main, EventArgs.Empty), "EnterRegistrationKey", form => ((EnterRegistrationKey)form).Key = "", DialogResult.OK);
            Assert.Equal("", (string)Registry.GetValue(path, "Key", ""));

            // The click is not waited for, because the handler also shows a message box after the
            // key form. Both are answered from this thread, and done marks when the handler has
            // returned.
            ManualResetEventSlim done = OnUiAsync(() => Call(main, "toolStripMenuItem10_Click", main, EventArgs.Empty));
            AnswerForm("EnterRegistrationKey", form => ((EnterRegistrationKey)form).Key = "ABCD-1234", DialogResult.OK);
            AnswerMessageBox(DialogResult.OK);
            Assert.True(done.Wait(60000));
            Assert.Equal("ABCD-1234", (string)Registry.GetValue(path, "Key", ""));
            Stop();
            try
            {
                ManualResetEventSlim started = StartAsync(false);
                string message = "";
                // With a key stored, the start shows a message box. Its text is read before it is
                // closed, and the start is waited for only after that.
                AnswerForm("MessageBoxForm", form => message = GetText(form), DialogResult.OK);
                Assert.True(started.Wait(60000));
                Assert.Contains("Please check your Internet connection", message);
                main = MainForm.Instance;
                Assert.False(main.boolIsProgramRegistered);
                Assert.Contains("(unregistered version)", OnUi(() => main.Text));
                Stop();
            }
            finally
            {
                // OpenSubKey takes a path relative to CurrentUser, hence the trimmed backslash.
                // Deleting Key lets later starts find no key.
                Registry.CurrentUser.OpenSubKey(EnterRegistrationKey.RegistrationKeyPath.TrimStart('\\'), true).DeleteValue("Key");
            }
        }

        /// <summary>
        /// Joins the form's private string fields, because the message text is read through
        /// reflection here and not from its controls.
        /// </summary>
        private static string GetText(Form form)
        {
            return string.Join(" ", form.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(form)));
        }

        [Fact]
        public void About_shows_the_product_and_version()
        {
            MainForm main = Start(true);
            OpenAndAnswer(() => Call(main, "MenuItemAbout_Click", main, EventArgs.Empty), "AboutBox", form =>
            {
                AboutBox about = (AboutBox)form;
                Assert.Equal("Evlalin Photo Collage Maker", about.labelProductName.Text);
                Assert.Equal("Version 1.1.4", about.labelVersion.Text);
            }, DialogResult.OK);
            Stop();
        }

        [Fact]
        public void Versions_order_by_their_parts_and_an_update_description_is_read_or_left_empty()
        {
            // Parts compare as numbers: 10 beats 9 even though "1.1.10" sorts before "1.1.9" as
            // text. A trailing .0 changes nothing, and an empty string gives 0.
            Assert.True(MainForm.GetBuildIdFromString("1.1.10") > MainForm.GetBuildIdFromString("1.1.9"));
            Assert.True(MainForm.GetBuildIdFromString("1.2") > MainForm.GetBuildIdFromString("1.1.4"));
            Assert.Equal(MainForm.GetBuildIdFromString("1.1.4"), MainForm.GetBuildIdFromString("1.1.4.0"));
            Assert.Equal(0, MainForm.GetBuildIdFromString(""));
            UpdateHistoryInformation update = new UpdateHistoryInformation("<UpdateHistoryInformation><VersionForAutomaticUpdate>1.2.0</VersionForAutomaticUpdate><RealVersionNow>1.2.0 beta</RealVersionNow></UpdateHistoryInformation>");
            Assert.Equal("1.2.0", update.strVersionForAutomaticUpdate);
            Assert.Equal("1.2.0 beta", update.strRealVersionNow);
            // Text that is not XML leaves the fields empty rather than throwing.
            Assert.Equal("", new UpdateHistoryInformation("not xml").strVersionForAutomaticUpdate);
        }

        [Fact]
        public void The_update_check_offers_a_newer_version_only()
        {
            string version = "1.1.4";
            HttpListener server = new HttpListener();
            // Next excludes its upper bound, so the port lies between 20000 and 29999.
            int port = new Random().Next(20000, 30000);
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Each request is answered with whatever version holds at that moment. When
            // server.Stop makes GetContext throw, the catch ends the thread, and IsBackground
            // keeps it from holding the process open.
            Thread serving = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = server.GetContext();
                        byte[] body = System.Text.Encoding.UTF8.GetBytes("<UpdateHistoryInformation><VersionForAutomaticUpdate>" + version + "</VersionForAutomaticUpdate></UpdateHistoryInformation>");
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) { }
            });
            serving.IsBackground = true;
            serving.Start();
            // strServerURL is static, so it is restored in finally for the other tests.
            string saved = MainForm.strServerURL;
            try
            {
                MainForm main = Start(true);
                MainForm.strServerURL = "http://127.0.0.1:" + port;
                // 1.1.4 is the version the About box shows, so this first check is expected to
                // open no dialog and runs plainly on the UI thread.
                OnUi(() => Call(main, "toolStripMenuItem8_Click", main, EventArgs.Empty));
                version = "1.2.0";
                // After version changes to 1.2.0, the newer version brings up a message box, which
                // is declined with No.
                OpenAndAnswer(() => Call(main, "toolStripMenuItem8_Click", main, EventArgs.Empty), "MessageBoxForm", null, DialogResult.No);
                Stop();
            }
            finally
            {
                MainForm.strServerURL = saved;
                server.Stop();
            }
        }
    }
}
