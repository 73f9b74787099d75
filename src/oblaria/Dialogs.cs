/*
 * Builds the program's small dialogs in code. DialogLayout places each control at fixed pixel
 * coordinates and gives the dialogs a common frame and OK/Cancel pair. Each dialog reads its
 * starting values from MainForm.Instance in its constructor. Those with settings act in
 * OnFormClosing only when DialogResult is OK: AdditionalSettings writes back to MainForm.Instance,
 * Options sets its own exportmode field, and EnterRegistrationKey stores the key.
 * UpdateHistoryInformation turns an XML update description into six strings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace oblaria
{
    /// <summary>
    /// Coordinates passed to these helpers are pixels in the parent's client area.
    /// </summary>
    internal static class DialogLayout
    {
        /// <summary>
        /// Puts the control on the parent at the given place, with the given text.
        /// </summary>
        public static T Place<T>(Control parent, T control, int x, int y, int width, int height, string text) where T : Control
        {
            // A null text keeps the control's own text. Place returns the same control typed as T,
            // so the caller can keep it in a field in the same statement.
            control.SetBounds(x, y, width, height);
            if (text != null) control.Text = text;
            parent.Controls.Add(control);
            return control;
        }

        /// <summary>
        /// ClientSize, not Size, is set, so width and height are the inner area that AddOkCancel
        /// measures from. The dialog has a fixed frame, no maximise or minimise box, and is centred
        /// on its owner.
        /// </summary>
        public static void SetUpDialog(Form form, string caption, int width, int height)
        {
            form.Text = caption;
            form.ClientSize = new Size(width, height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;
        }

        /// <summary>
        /// OK and Cancel at the bottom right of the dialog.
        /// </summary>
        public static Button AddOkCancel(Form form)
        {
            // SetUpDialog must run first so that ClientSize is final. In the 460 by 390 Options
            // dialog, OK goes at x 280 and Cancel at x 370, both at y 355. That leaves 10 pixels
            // between the buttons and 10 to the right and bottom edges.
            Button ok = Place(form, new Button(), form.ClientSize.Width - 180, form.ClientSize.Height - 35, 80, 25, "OK");
            Button cancel = Place(form, new Button(), form.ClientSize.Width - 90, form.ClientSize.Height - 35, 80, 25, "Cancel");
            // A button with a DialogResult closes the modal form with that result and needs no
            // click handler. AcceptButton and CancelButton tie Enter and Esc to OK and Cancel.
            ok.DialogResult = DialogResult.OK;
            cancel.DialogResult = DialogResult.Cancel;
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            return ok;
        }
    }

    /// <summary>
    /// Options: how photos are imported, JPEG qualities, the base folder of the library and the
    /// preview quality. It opens with the program's present values; the caller applies them on OK.
    /// </summary>
    public class Options : Form
    {
        /// <summary>
        /// Its BackColor is the chosen padding colour, read by whoever opened the dialog.
        /// </summary>
        public Panel panel_cropColor;
        /// <summary>
        /// Loaded from MainForm and changed only when the dialog closes with OK.
        /// </summary>
        public ENUM_EXPORTMODES exportmode;
        public MB.Controls.ColorSlider colorSlider1;
        public MB.Controls.ColorSlider colorSlider2;
        public RadioButton radioButton1;
        public RadioButton radioButton2;
        public RadioButton radioButton_crop;
        public RadioButton radioButton_pad;
        public CheckBox apmw_opt_IncludeSubFolders;
        public CheckBox apmw_opt_ChackBoxQuality;
        public Label label_SelectedFolder;
        private Label label_cashQuality;
        private Label label_outputQuality;

        public Options()
        {
            MainForm main = MainForm.Instance;
            DialogLayout.SetUpDialog(this, main.GS("mm1Options"), 460, 390);

            GroupBox import = DialogLayout.Place(this, new GroupBox(), 10, 10, 440, 105, "Import of photos");
            radioButton_crop = DialogLayout.Place(import, new RadioButton(), 10, 20, 200, 22, "Crop to a square");
            radioButton_pad = DialogLayout.Place(import, new RadioButton(), 10, 45, 200, 22, "Pad to a square with the colour:");
            panel_cropColor = DialogLayout.Place(import, new Panel(), 215, 45, 40, 22, null);
            panel_cropColor.BorderStyle = BorderStyle.FixedSingle;
            Button chooseColor = DialogLayout.Place(import, new Button(), 265, 44, 100, 24, "Colour...");
            apmw_opt_IncludeSubFolders = DialogLayout.Place(import, new CheckBox(), 10, 72, 300, 22, "Include sub-folders");

            DialogLayout.Place(this, new Label(), 10, 125, 200, 20, "JPEG quality of the cached photos:");
            colorSlider1 = DialogLayout.Place(this, new MB.Controls.ColorSlider(), 210, 120, 180, 28, null);
            label_cashQuality = DialogLayout.Place(this, new Label(), 395, 125, 50, 20, null);
            DialogLayout.Place(this, new Label(), 10, 160, 200, 20, "JPEG quality of the saved mosaic:");
            colorSlider2 = DialogLayout.Place(this, new MB.Controls.ColorSlider(), 210, 155, 180, 28, null);
            label_outputQuality = DialogLayout.Place(this, new Label(), 395, 160, 50, 20, null);

            GroupBox folder = DialogLayout.Place(this, new GroupBox(), 10, 195, 440, 100, "Folder of the library");
            radioButton1 = DialogLayout.Place(folder, new RadioButton(), 10, 20, 400, 22, "Default (in My Pictures)");
            radioButton2 = DialogLayout.Place(folder, new RadioButton(), 10, 45, 80, 22, "Other:");
            label_SelectedFolder = DialogLayout.Place(folder, new Label(), 95, 48, 250, 20, null);
            Button chooseFolder = DialogLayout.Place(folder, new Button(), 350, 44, 80, 24, "Browse...");

            apmw_opt_ChackBoxQuality = DialogLayout.Place(this, new CheckBox(), 10, 305, 300, 22, "High-quality preview");
            DialogLayout.AddOkCancel(this);

            // The 10 to 100 range is set before the stored qualities are assigned below.
            colorSlider1.Minimum = colorSlider2.Minimum = 10;
            colorSlider1.Maximum = colorSlider2.Maximum = 100;
            // The labels follow every move of a slider. They are also filled once after loading,
            // so they show the values even when loading raised no change.
            colorSlider1.ValueChanged += (s, e) => label_cashQuality.Text = colorSlider1.Value.ToString();
            colorSlider2.ValueChanged += (s, e) => label_outputQuality.Text = colorSlider2.Value.ToString();
            // The colour picker opens on the current padding colour. Cancelling it leaves that
            // colour unchanged.
            chooseColor.Click += (s, e) =>
            {
                using (ColorDialog dialog = new ColorDialog())
                {
                    dialog.Color = panel_cropColor.BackColor;
                    if (dialog.ShowDialog(this) == DialogResult.OK) panel_cropColor.BackColor = dialog.Color;
                }
            };
            // Picking a folder also selects "Other", so the chosen path is the one in use.
            chooseFolder.Click += (s, e) =>
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        label_SelectedFolder.Text = dialog.SelectedPath;
                        radioButton2.Checked = true;
                    }
                }
            };

            // The radio buttons of each pair come from one value, so exactly one of each pair
            // starts checked.
            panel_cropColor.BackColor = Color.FromArgb(main.intBackColor_R, main.intBackColor_G, main.intBackColor_B);
            exportmode = main.exportmode_global;
            // Any export mode other than C1rop shows as padding. On OK, padding is written back as
            // fullresolution.
            radioButton_crop.Checked = exportmode == ENUM_EXPORTMODES.C1rop;
            radioButton_pad.Checked = !radioButton_crop.Checked;
            colorSlider1.Value = main.long_Save_CashQuality;
            colorSlider2.Value = main.intOutputJPEGQuality;
            label_cashQuality.Text = colorSlider1.Value.ToString();
            label_outputQuality.Text = colorSlider2.Value.ToString();
            radioButton1.Checked = main.IsBaseFolderSelectedByDefault;
            radioButton2.Checked = !main.IsBaseFolderSelectedByDefault;
            label_SelectedFolder.Text = main.strBaseFolderOther;
            apmw_opt_IncludeSubFolders.Checked = main.IsAddSubfolders;
            apmw_opt_ChackBoxQuality.Checked = main.boolHighQualityPreview;
        }

        /// <summary>
        /// On OK the import mode follows the radio buttons; another folder with none chosen
        /// stays the default one.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Cancel or the window's close box leaves exportmode and the controls as they are.
            if (DialogResult == DialogResult.OK)
            {
                exportmode = radioButton_crop.Checked ? ENUM_EXPORTMODES.C1rop : ENUM_EXPORTMODES.fullresolution;
                if (label_SelectedFolder.Text.Trim().Length == 0) radioButton1.Checked = true;
            }
            base.OnFormClosing(e);
        }
    }

    /// <summary>
    /// The creation settings of button9: levels, duplicate radius and rule, the correction of the
    /// first level, the orientation variants used and which areas are included. OK applies them
    /// to MainForm.Instance for the next Create.
    /// </summary>
    public class AdditionalSettings : Form
    {
        /// <summary>
        /// Range 1 to 4, set below before the value.
        /// </summary>
        public NumericUpDown numericUpDown_levels;
        public NumericUpDown numericUpDown_radius;
        public NumericUpDown numericUpDown_correction;
        public CheckBox checkBox_deleteDubles;
        public CheckBox[] checkBoxes_variants;
        public ComboBox comboBox_areas;

        public AdditionalSettings()
        {
            MainForm main = MainForm.Instance;
            DialogLayout.SetUpDialog(this, main.GS("dlg_exp_Additionalsettings"), 420, 360);
            DialogLayout.Place(this, new Label(), 10, 14, 250, 20, "Levels of cells:");
            numericUpDown_levels = DialogLayout.Place(this, new NumericUpDown(), 270, 10, 80, 22, null);
            checkBox_deleteDubles = DialogLayout.Place(this, new CheckBox(), 10, 40, 400, 22, "Do not repeat a photo within the radius");
            DialogLayout.Place(this, new Label(), 10, 70, 250, 20, "Radius of repeats, in cells:");
            numericUpDown_radius = DialogLayout.Place(this, new NumericUpDown(), 270, 66, 80, 22, null);
            DialogLayout.Place(this, new Label(), 10, 100, 250, 20, "Correction of the first level:");
            numericUpDown_correction = DialogLayout.Place(this, new NumericUpDown(), 270, 96, 80, 22, null);
            GroupBox variants = DialogLayout.Place(this, new GroupBox(), 10, 128, 400, 110, "Variants of each photo");
            string[] names = { "Original", "Mirrored", "Turned right", "Turned left", "Upside down" };
            checkBoxes_variants = new CheckBox[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Two columns of 190 pixels. Variants 0 to 4 land at (10,20), (200,20), (10,48),
                // (200,48) and (10,76).
                checkBoxes_variants[i] = DialogLayout.Place(variants, new CheckBox(), 10 + (i % 2) * 190, 20 + (i / 2) * 28, 180, 22, names[i]);
            }
            DialogLayout.Place(this, new Label(), 10, 252, 120, 20, "Areas included:");
            comboBox_areas = DialogLayout.Place(this, new ComboBox(), 130, 248, 280, 22, null);
            comboBox_areas.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox_areas.Items.AddRange(new object[] { "White and black areas", "Black areas, not white ones", "White areas, not black ones" });
            DialogLayout.AddOkCancel(this);

            // Each range is set before its value is assigned, because NumericUpDown throws
            // ArgumentOutOfRangeException for a value outside Minimum to Maximum.
            numericUpDown_levels.Minimum = 1;
            numericUpDown_levels.Maximum = 4;
            numericUpDown_radius.Maximum = 30;
            // Three decimals with steps of 0.25. The minimum of 0.001 keeps the correction above
            // zero.
            numericUpDown_correction.DecimalPlaces = 3;
            numericUpDown_correction.Increment = 0.25m;
            numericUpDown_correction.Minimum = 0.001m;
            numericUpDown_correction.Maximum = 100;

            // Stored values are clamped into each control's range first. An intLevels of 6 shows
            // as 4, a radius of -2 as 0 and a correction of 0 as 0.001.
            numericUpDown_levels.Value = Math.Max(1, Math.Min(4, main.intLevels));
            numericUpDown_radius.Value = Math.Max(0, Math.Min(30, main.intRadiusOfDuplicates));
            numericUpDown_correction.Value = Math.Max(0.001m, Math.Min(100m, (decimal)main.doubleCorrectionOfFirstLevel));
            checkBox_deleteDubles.Checked = main.isDeleteDubles;
            // The order must match the names above: Original, Mirrored, Turned right as R90,
            // Turned left as L90 and Upside down as R180.
            bool[] used = { main.bool_CIvariants_Originals, main.bool_CIvariants_Mirror, main.bool_CIvariants_R90, main.bool_CIvariants_L90, main.bool_CIvariants_R180 };
            for (int i = 0; i < used.Length; i++) checkBoxes_variants[i].Checked = used[i];
            // Values 1 to 3 select items 0 to 2, and any other value shows the first item. Since
            // OK stores the index plus 1, such a value is saved back as 1.
            comboBox_areas.SelectedIndex = (main.intTypeOfAreasIncluded >= 1 && main.intTypeOfAreasIncluded <= 3) ? main.intTypeOfAreasIncluded - 1 : 0;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                MainForm main = MainForm.Instance;
                // Levels and radius have no decimals, so the casts to int keep the shown number.
                // The correction keeps its three decimals as a double.
                main.intLevels = (int)numericUpDown_levels.Value;
                main.intRadiusOfDuplicates = (int)numericUpDown_radius.Value;
                main.doubleCorrectionOfFirstLevel = (double)numericUpDown_correction.Value;
                main.isDeleteDubles = checkBox_deleteDubles.Checked;
                main.bool_CIvariants_Originals = checkBoxes_variants[0].Checked;
                main.bool_CIvariants_Mirror = checkBoxes_variants[1].Checked;
                main.bool_CIvariants_R90 = checkBoxes_variants[2].Checked;
                main.bool_CIvariants_L90 = checkBoxes_variants[3].Checked;
                main.bool_CIvariants_R180 = checkBoxes_variants[4].Checked;
                main.intTypeOfAreasIncluded = comboBox_areas.SelectedIndex + 1;
            }
            base.OnFormClosing(e);
        }
    }

    /// <summary>
    /// Asks how a newly chosen language is applied: close the program now (OK), at the next start
    /// (Abort), or not at all (Cancel).
    /// </summary>
    public class ChangeLanguageCloseNotify : SynoNix.EntryDialogWin
    {
        public ChangeLanguageCloseNotify()
        {
            Text = MainForm.Instance.GS("Language");
            label1.Text = "The new language shows when the program starts again.";
            label1.SetBounds(8, 8, 264, 32);
            // The base's entry box is hidden. Its label and both buttons are reused with new text
            // and places, and a flat Cancel button is added below button2.
            textBox1.Visible = false;
            button1.Text = "Close the program now";
            button2.Text = "At the next start";
            button1.SetBounds(8, 48, 130, 24);
            button2.SetBounds(144, 48, 128, 24);
            Button cancel = DialogLayout.Place(this, new Button(), 144, 76, 128, 20, "Cancel");
            cancel.FlatStyle = FlatStyle.Flat;
            // The Cancel button closes the dialog with Cancel, and as CancelButton it is chosen by
            // Esc.
            cancel.DialogResult = DialogResult.Cancel;
            CancelButton = cancel;
            ClientSize = new Size(280, 124);
            // The base has already scaled its controls to the font; scale all again from the
            // design units used above.
            AutoScaleDimensions = new SizeF(6F, 13F);
        }
    }

    /// <summary>
    /// Takes a registration key and stores it where the start reads it; the next start checks it.
    /// An empty entry stores nothing.
    /// </summary>
    public class EnterRegistrationKey : SynoNix.EntryDialogWin
    {
        /// <summary>
        /// Joined to the CurrentUser hive name, this gives the full key name
        /// "HKEY_CURRENT_USER\SOFTWARE\…\Registration" that Registry.SetValue takes. The value is
        /// named Key.
        /// </summary>
        public const string RegistrationKeyPath = "\\SOFTWARE\\Evlalin\\Evlalin Photo Collage Maker\\Registration";

        public EnterRegistrationKey()
        {
            Text = MainForm.Instance.GS("label_Enterregistrationkey");
            label1.Text = MainForm.Instance.GS("label_Enterregistrationkey") + ":";
            button1.Text = "OK";
            button2.Text = "Cancel";
        }

        /// <summary>
        /// Trimmed, so an entry of spaces only counts as empty and nothing is stored.
        /// </summary>
        public string Key
        {
            get { return textBox1.Text.Trim(); }
            set { textBox1.Text = value; }
        }

        /// <summary>
        /// The key is stored as given, with no trimming here. Registry.SetValue creates the
        /// registry key when missing and overwrites an earlier value.
        /// </summary>
        public static void StoreKey(string key)
        {
            if (key.Length > 0)
            {
                Microsoft.Win32.Registry.SetValue(Microsoft.Win32.Registry.CurrentUser.Name + RegistrationKeyPath, "Key", key);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only OK with a non-empty key stores it. The key is not checked here, only told to be
            // checked at the next start.
            if (DialogResult == DialogResult.OK && Key.Length > 0)
            {
                StoreKey(Key);
                MessageBox.Show("The key is checked when the program starts again.", Text);
            }
            base.OnFormClosing(e);
        }
    }

    /// <summary>
    /// Product, version, copyright, company and description, and the registered user and key
    /// where the copy is registered.
    /// </summary>
    public class AboutBox : Form
    {
        public Label labelProductName, labelVersion, labelCopyright, labelCompanyName, labelDescription, labelRegistration;

        public AboutBox()
        {
            MainForm main = MainForm.Instance;
            DialogLayout.SetUpDialog(this, main.GS("mmAbout") + " " + main.AssemblyTitle, 420, 230);
            labelProductName = DialogLayout.Place(this, new Label(), 10, 10, 400, 20, main.AssemblyProduct);
            labelVersion = DialogLayout.Place(this, new Label(), 10, 35, 400, 20, "Version " + main.AssemblyVersion);
            labelCopyright = DialogLayout.Place(this, new Label(), 10, 60, 400, 20, main.AssemblyCopyright);
            labelCompanyName = DialogLayout.Place(this, new Label(), 10, 85, 400, 20, main.AssemblyCompany);
            labelDescription = DialogLayout.Place(this, new Label(), 10, 110, 400, 40, main.AssemblyDescription);
            // When registered, the user and key come from MainForm; otherwise the localised
            // unregistered text is shown.
            labelRegistration = DialogLayout.Place(this, new Label(), 10, 155, 400, 40,
                main.boolIsProgramRegistered ? "Registered to " + main.GetCurrentRegisteredUser() + ", key " + main.GetCurrentRegisteredKey() : main.GS("mdUnregisteredversion"));
            // The single button is both AcceptButton and CancelButton, so Enter and Esc both close
            // the box.
            Button ok = DialogLayout.Place(this, new Button(), 330, 195, 80, 25, "OK");
            ok.DialogResult = DialogResult.OK;
            AcceptButton = ok;
            CancelButton = ok;
        }
    }

    /// <summary>
    /// The trial notice: the copy is unregistered, where to buy it, and a button to go on.
    /// </summary>
    public class NagScreeen : Form
    {
        public NagScreeen()
        {
            MainForm main = MainForm.Instance;
            DialogLayout.SetUpDialog(this, main.AssemblyProduct + " " + main.GS("mdUnregisteredversion"), 420, 150);
            DialogLayout.Place(this, new Label(), 10, 10, 400, 50, main.GS("ep_NotifyUnregistered"));
            // The link shows the purchase address itself and opens it through MainForm.OpenWebPage
            // when clicked.
            LinkLabel purchase = DialogLayout.Place(this, new LinkLabel(), 10, 65, 400, 20, main.GetPurchaseURLString());
            purchase.LinkClicked += (s, e) => main.OpenWebPage(main.GetPurchaseURLString());
            Button goOn = DialogLayout.Place(this, new Button(), 300, 110, 110, 28, main.GS("ep_Continue"));
            // Only Enter is bound to the button; no CancelButton is set.
            goOn.DialogResult = DialogResult.OK;
            AcceptButton = goOn;
        }
    }

    /// <summary>
    /// An update description from the vendor's server:
    /// &lt;UpdateHistoryInformation&gt;&lt;VersionForAutomaticUpdate&gt;1.2.0&lt;/VersionForAutomaticUpdate&gt;
    /// &lt;RealVersionNow&gt;...&lt;/RealVersionNow&gt;&lt;DateOfRelease/&gt;&lt;DownloadURL/&gt;&lt;WhatIsNew/&gt;&lt;History/&gt;&lt;/UpdateHistoryInformation&gt;.
    /// Text that is no such description leaves every value "".
    /// </summary>
    public class UpdateHistoryInformation
    {
        /// <summary>
        /// Each value starts as "" and stays so when its element is missing or the text is not XML.
        /// </summary>
        public string strVersionForAutomaticUpdate = "";
        public string strRealVersionNow = "";
        public string strDateOfRelease = "";
        public string strDownloadURL = "";
        public string strWhatIsNew = "";
        public string strHistory = "";

        public UpdateHistoryInformation(string versionForAutomaticUpdate, string realVersionNow, string dateOfRelease, string downloadURL, string whatIsNew, string history)
        {
            strVersionForAutomaticUpdate = versionForAutomaticUpdate;
            strRealVersionNow = realVersionNow;
            strDateOfRelease = dateOfRelease;
            strDownloadURL = downloadURL;
            strWhatIsNew = whatIsNew;
            strHistory = history;
        }

        /// <summary>
        /// LoadXml throws XmlException for text that is not well-formed XML. The exception is
        /// caught before any element is read, so all six strings stay "".
        /// </summary>
        public UpdateHistoryInformation(string xml)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                // Element names are searched anywhere in the document, not only under the root,
                // and the first match wins.
                strVersionForAutomaticUpdate = Read(doc, "VersionForAutomaticUpdate");
                strRealVersionNow = Read(doc, "RealVersionNow");
                strDateOfRelease = Read(doc, "DateOfRelease");
                strDownloadURL = Read(doc, "DownloadURL");
                strWhatIsNew = Read(doc, "WhatIsNew");
                strHistory = Read(doc, "History");
            }
            catch (XmlException)
            {
            }
        }

        private static string Read(XmlDocument doc, string name)
        {
            XmlNodeList nodes = doc.GetElementsByTagName(name);
            // InnerText joins the text of any child elements. It is trimmed, so an element holding
            // only spaces reads as "".
            return nodes.Count > 0 ? nodes[0].InnerText.Trim() : "";
        }
    }
}
