/*
 * Drives the main form's mosaic path: loading a master picture, turning the size in cells into
 * cells across and down, the additional settings dialog, and Create with its candidate lists and
 * duplicate radius. Tests open the form with Start, act through OnUi, answer dialogs through
 * OpenAndAnswer and read public fields and named controls back. Stopping and restarting with
 * Start(false) checks what is kept in Options.ini and restored on the next run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static oblaria.Tests.TestProgram;

namespace oblaria.Tests
{
    /// <summary>
    /// Loading the master picture, the size in cells, the creation settings and Create.
    /// </summary>
    public class MosaicTests
    {
        [Fact]
        public void Loading_the_master_shows_it_on_tabs_1_and_3_and_a_non_picture_changes_nothing()
        {
            MainForm main = Start(true);
            string master = WriteMaster("master.jpg", 640, 400);
            OnUi(() => main.LoadMasterImage(master));
            OnUi(() =>
            {
                Assert.Equal(master, Get<Label>(main, "label1").Text);
                Assert.Contains(master, main.Text);
                Assert.NotNull(Get<MyDrawingBoard>(main, "drawingBoard1").Image);
                Assert.NotNull(Get<MyDrawingBoard>(main, "drawingBoard2").Image);
                Assert.Equal(3, Get<MyDrawingBoard>(main, "drawingBoard2").TabId);
                Assert.Contains(Get<TabPage>(main, "tabPage2"), Get<TabControl>(main, "tabControl1").TabPages.Cast<TabPage>());
            });
            string notPicture = Path.Combine(Path.GetTempPath(), "oblaria-tests", "not.jpg");
            File.WriteAllText(notPicture, "no picture");
            // A text file is refused: the message box is answered OK, and label1, the title and
            // strImageName keep the earlier master.
            OpenAndAnswer(() => main.LoadMasterImage(notPicture), "MessageBoxForm", null, DialogResult.OK);
            OnUi(() =>
            {
                Assert.Equal(master, Get<Label>(main, "label1").Text);
                Assert.Contains(master, main.Text);
                Assert.Equal(master, main.strImageName);
            });
            Stop();
            // After a restart the stored master is loaded again, and PumpUntil waits for label1 to
            // show it.
            main = Start(false);
            PumpUntil(() => Get<Label>(main, "label1").Text == master, 30);
            Stop();
        }

        [Fact]
        public void The_size_in_cells_gives_cells_across_and_down_in_the_master_proportions()
        {
            MainForm main = Start(true);
            OnUi(() => main.LoadMasterImage(WriteMaster("wide.jpg", 800, 400)));
            OnUi(() => Get<NumericUpDown>(main, "numericUpDown1").Value = 800);
            Assert.Equal(800, main.intMasterImageSizeInCells);
            // 800 cells on an 800 × 400 master give 40 × 20 = 800, keeping the 2:1 shape.
            Assert.Equal(new[] { 40, 20 }, new[] { main.size_ax, main.size_by });
            Assert.Contains("40 x 20", OnUi(() => Get<Label>(main, "label10").Text));
            OnUi(() => main.LoadMasterImage(WriteMaster("tall.jpg", 300, 900)));
            // On 300 × 900 the results match √(800 × 300 / 900) ≈ 16.3 across and √(800 × 900 /
            // 300) ≈ 48.99 down, giving 16 and 49.
            Assert.Equal(new[] { 16, 49 }, new[] { main.size_ax, main.size_by });
            Stop();
            // After Stop, the cell count is found in Options.ini under Others.
            Assert.Equal("800", new IniFileWorker(Path.Combine(BaseFolder, "params", "Options.ini")).ReadValue("Others", "intMasterImageSizeInCells"));
        }

        [Fact]
        public void Additional_settings_apply_to_the_next_create_and_are_there_after_a_restart()
        {
            MainForm main = Start(true);
            // button9_Click opens AdditionalSettings. The callback sets its controls before the
            // dialog is closed with OK.
            OpenAndAnswer(() => Call(main, "button9_Click", main, EventArgs.Empty), "AdditionalSettings", form =>
            {
                AdditionalSettings dialog = (AdditionalSettings)form;
                dialog.numericUpDown_levels.Value = 3;
                dialog.numericUpDown_radius.Value = 2;
                dialog.checkBox_deleteDubles.Checked = false;
                dialog.comboBox_areas.SelectedIndex = 1;
            }, DialogResult.OK);
            // The area choice at index 1 reads back as type 2 and leaves isWaitAreasInclude false.
            Assert.Equal(new[] { 3, 2, 2 }, new[] { main.intLevels, main.intRadiusOfDuplicates, main.intTypeOfAreasIncluded });
            Assert.False(main.isDeleteDubles || main.isWaitAreasInclude);
            Stop();
            main = Start(false);
            Assert.Equal(new[] { 3, 2, 2 }, new[] { main.intLevels, main.intRadiusOfDuplicates, main.intTypeOfAreasIncluded });
            Assert.False(main.isDeleteDubles);

            // Cancel discards the change to 1 and keeps 3.
            OpenAndAnswer(() => Call(main, "button9_Click", main, EventArgs.Empty), "AdditionalSettings", form => ((AdditionalSettings)form).numericUpDown_levels.Value = 1, DialogResult.Cancel);
            Assert.Equal(3, main.intLevels);
            Stop();
        }

        [Fact]
        public void Create_gives_every_cell_its_candidates_and_a_photo_not_repeated_within_the_radius()
        {
            MainForm main = Start(true);
            // 30 photos and radius 1 on a 600 × 400 master at 150 cells give 15 × 10 cells.
            AddFolder(main, WriteLibrary("create", 30, 7));
            main.intRadiusOfDuplicates = 1;
            CreateMosaic(main, WriteMaster("create.jpg", 600, 400), 150);
            OnUi(() =>
            {
                TabControl tabs = Get<TabControl>(main, "tabControl1");
                Assert.Contains(Get<TabPage>(main, "tabPage5"), tabs.TabPages.Cast<TabPage>());
                Assert.True(Get<Button>(main, "button8").Enabled);
            });
            Assert.Equal(new[] { 15, 10 }, new[] { main.size_ax, main.size_by });
            Assert.NotEmpty(main.SCellDict2);
            // Every cell has a non-empty candidate list, and its chosen id is one of those
            // candidates.
            Assert.All(main.SCellDict2.Values, cell => Assert.True(cell.array.Length > 0 && cell.newid >= 0 && cell.array.Contains(cell.newid)));

            // The neighbour window is the checked radius times √2, cast down, plus one; a checked
            // radius of 1 gives 2.
            int radius = (int)(main.GetCheckedMaxRadius() * Math.Sqrt(2)) + 1;
            // Only cells kept in the list and shown are compared. Within the window on the same
            // level, no two may share a photo MD5.
            List<SCell1> shown = main.SourceBlocks.Cast<SCell1>().Where(c => c.includeToList && c.isShow1).ToList();
            foreach (SCell1 a in shown)
                foreach (SCell1 b in shown)
                    if (a != b && a.level == b.level && Math.Abs(a.intXOfLevel - b.intXOfLevel) <= radius && Math.Abs(a.intYOfLevel - b.intYOfLevel) <= radius)
                        Assert.NotEqual(a.newIdMD5, b.newIdMD5);

            // Creating a second time must again give every cell a choice.
            CreateMosaic(main, WriteMaster("create.jpg", 600, 400), 150);
            Assert.All(main.SCellDict2.Values, cell => Assert.True(cell.newid >= 0));
            Stop();
        }

        [Fact]
        public void Candidates_are_ranked_best_first_and_the_radius_is_capped_by_the_library()
        {
            MainForm main = Start(true);
            AddFolder(main, WriteLibrary("rank", 5, 8));
            // LoadIndexFile prepares cellImages_2x2Box from the imported photos before ranking.
            OnUi(() => Call(main, "LoadIndexFile"));
            ColorMetric grey = new ColorMetric(128, 128, 128, 53, 0, 0);
            // Ranks against nine equal grey samples. Their GetDecartovoLength3x3 distances must
            // rise, and the first must be the lowest over the whole box list.
            int[] ranked = main.Get_ID_OfBestBlockForBoxColors(grey, grey, grey, grey, grey, grey, grey, grey, grey);
            double[] distances = ranked.Select(i => main.GetDecartovoLength3x3(grey, grey, grey, grey, grey, grey, grey, grey, grey, (CellImage)main.cellImages_2x2Box[i])).ToArray();
            Assert.Equal(distances.OrderBy(d => d).ToArray(), distances);
            Assert.Equal(distances.Min(), main.cellImages_2x2Box.Cast<CellImage>().Min(c => main.GetDecartovoLength3x3(grey, grey, grey, grey, grey, grey, grey, grey, grey, c)));

            main.intRadiusOfDuplicates = 10;
            // With this library, a requested radius of 10 is capped to 3.
            Assert.Equal(3, main.GetCheckedMaxRadius());
            // The ranked list holds 40 entries, the lesser of 49 and 40, matching five photos
            // times eight variants.
            Assert.Equal(Math.Min(49, 40), ranked.Length);
            main.intRadiusOfDuplicates = 1;
            Assert.Equal(1, main.GetCheckedMaxRadius());
            Stop();
        }
    }
}
