/*
 * Drives the running main form through its photo library: adding folders, ticking them, redrawing
 * and removing them, pausing the import queue, building cached tiles and measuring each variant's
 * grid. Each test opens the form with Start, acts on it on the UI thread through OnUi, then reads
 * back named controls, the stack of queued files and the row counts of the database file.
 * Start(true) opens as a first run, while Start(false) reopens on what the previous run left.
 * Tests that check persistence therefore call Stop before starting again. Most counts rest on
 * eight variant rows per imported photo.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static oblaria.Tests.TestProgram;

namespace oblaria.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Opens its own connection to the database file under BaseFolder and returns COUNT(*) of
        /// the named table. The count therefore reflects what is stored in the file, not what the
        /// form holds in memory.
        /// </summary>
        public static long Count(MainForm main, string table)
        {
            string file = Path.Combine(BaseFolder, "database", "maindb2.db");
            using (Mono.Data.Sqlite.SqliteConnection connection = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + file + ";Version=3;"))
            {
                connection.Open();
                using (Mono.Data.Sqlite.SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT COUNT(*) FROM " + table;
                    return (long)command.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Reads the folder entries from the checked list on the UI thread, in list order. Later
        /// asserts index into this order.
        /// </summary>
        private static List<FolderNode> Folders(MainForm main)
        {
            return OnUi(() => Get<CheckedListBox>(main, "checkedListBox1").Items.Cast<FolderNode>().ToList());
        }

        [Fact]
        public void Adding_a_folder_imports_each_readable_photo_once_with_its_tile_and_eight_variants()
        {
            MainForm main = Start(true);
            // Six photos go into the folder, so every count below follows from that: 6 originals,
            // 6 tiles and 6 × 8 = 48 variant rows.
            string library = WriteLibrary("add", 6, 2);
            // With checkBox1 cleared, the test expects pictureBox1 to stay empty after the import.
            OnUi(() => Get<CheckBox>(main, "checkBox1").Checked = false);
            AddFolder(main, library);
            Assert.Null(OnUi(() => Get<PictureBox>(main, "pictureBox1").Image));
            FolderNode folder = Folders(main).Single();
            Assert.Equal(6, folder.NumberOfImages);
            Assert.EndsWith("(6)", folder.ToString());
            // Tiles are the files ending in _b.jp_ anywhere under the index folder, one per
            // imported photo.
            Assert.Equal(6, Directory.GetFiles(Path.Combine(BaseFolder, "index"), "*_b.jp_", SearchOption.AllDirectories).Length);
            ArrayList rows = OnUi(() => main.dm_local.SelectAllCARCIToArrayList());
            Assert.Equal(48, rows.Count);
            // Grouping the rows by MD5 gives one group per photo. Each group must hold eight rows
            // with eight different LabData strings, so no two variants measured alike.
            foreach (IGrouping<string, CARCIElement> photo in rows.Cast<CARCIElement>().GroupBy(e => e.MD5))
            {
                Assert.Equal(8, photo.Count());
                Assert.Equal(8, photo.Select(e => e.LabData).Distinct().Count());
            }

            // Adding the same folder again creates a second entry with 0 images because every MD5
            // is already known, and both tables keep 6 and 48 rows.
            AddFolder(main, library);
            Assert.Equal(new[] { 6, 0 }, Folders(main).Select(f => f.NumberOfImages).ToArray());
            Assert.Equal(6L, Count(main, "Originals"));
            Assert.Equal(48L, Count(main, "CARCI"));

            // A folder added while the workers hold files of another puts none of those back on
            // the stack, so no file is imported twice.
            string more = WriteLibrary("more", 30, 12);
            // The empty folder serves only to trigger another add while workers are busy.
            string empty = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "oblaria-tests", "empty")).FullName;
            OnUi(() => main.AddFolderWithImagesToDatabase(Folder(main, more), more));
            int[] held = null;
            // Polls until some queued ids are missing from the stack, meaning workers have taken
            // them. On that pass the empty folder is added, and it must not push those ids back.
            PumpUntil(() =>
            {
                int[] queued = main.dm_local.GetQueueElementsArrayList().Cast<QueueElement>().Select(e => e.IdQueue).ToArray();
                held = queued.Except(main.stackForNewAddedFiles.ToArray().Cast<QueueElement>().Select(e => e.IdQueue)).ToArray();
                if (held.Length > 0) main.AddFolderWithImagesToDatabase(Folder(main, empty), empty);
                return held.Length > 0;
            });
            Assert.DoesNotContain(main.stackForNewAddedFiles.ToArray().Cast<QueueElement>(), e => held.Contains(e.IdQueue));
            WaitForImport(main);
            // 30 more photos give 6 + 30 = 36 originals and 36 × 8 = 288 variant rows, so no file
            // was imported twice.
            Assert.Equal(36L, Count(main, "Originals"));
            Assert.Equal(288L, Count(main, "CARCI"));
            Stop();
        }

        [Fact]
        public void Ticks_persist_change_the_count_and_only_ticked_folders_feed_the_mosaic()
        {
            MainForm main = Start(true);
            // Three photos in the first folder and two in the second, so five originals are
            // selected while both are ticked.
            AddFolder(main, WriteLibrary("tick1", 3, 3));
            AddFolder(main, WriteLibrary("tick2", 2, 4));
            Assert.Equal(5, OnUi(() => Get<int>(main, "intnumberOfSelectedOriginals")));
            OnUi(() => Get<CheckedListBox>(main, "checkedListBox1").SetItemChecked(0, false));
            // Unticking index 0 leaves only the second folder's two photos, and the label shows
            // that count.
            Assert.Equal(2, OnUi(() => Get<int>(main, "intnumberOfSelectedOriginals")));
            Assert.EndsWith(": 2", OnUi(() => Get<Label>(main, "label_numberOfOriginals").Text));
            // The selected-id string carries the one ticked folder's id between the fixed -7 and
            // -8 entries.
            Assert.Equal("(-7, " + Folders(main)[1].IdFolders + ", -8)", OnUi(() => main.GetIdsOfSelectedFolders()));
            // With the first folder out, 2 photos × 8 variants = 16 rows reach the mosaic data.
            Assert.Equal(16, OnUi(() => main.dm_local.SelectAllCARCIToArrayList()).Count);
            Stop();

            // Start(false) reopens on the same data, so the stored ticks come back: first
            // unticked, second ticked.
            main = Start(false);
            Assert.Equal(new[] { false, true }, Folders(main).Select(f => f.chacked).ToArray());
            Assert.False(OnUi(() => Get<CheckedListBox>(main, "checkedListBox1").GetItemChecked(0)));
            OnUi(() => Get<CheckedListBox>(main, "checkedListBox1").SetItemChecked(0, true));
            Assert.Equal(5, OnUi(() => Get<int>(main, "intnumberOfSelectedOriginals")));
            // Ticking the first folder again restores 5 photos and 5 × 8 = 40 rows.
            Assert.Equal(40, OnUi(() => main.dm_local.SelectAllCARCIToArrayList()).Count);
            Stop();
        }

        /// <summary>
        /// The first folder's box as the screen shows it, once two looks in a row agree.
        /// </summary>
        private static string DrawnBox(CheckedListBox list)
        {
            // drawn holds the previous capture. It starts null, so the first pass never matches
            // and at least two captures are taken.
            string drawn = null;
            PumpUntil(() =>
            {
                // Takes the screen rectangle of item 0; only its left 14 pixels, where the box is
                // drawn, are copied.
                Rectangle box = list.RectangleToScreen(list.GetItemRectangle(0));
                using (Bitmap shot = new Bitmap(14, box.Height))
                {
                    using (Graphics g = Graphics.FromImage(shot)) g.CopyFromScreen(box.Location, Point.Empty, shot.Size);
                    // Joins every pixel's ARGB value, row by row, into one string so that two
                    // captures compare as plain strings.
                    string now = string.Join(",", Enumerable.Range(0, shot.Width * shot.Height).Select(i => shot.GetPixel(i % shot.Width, i / shot.Width).ToArgb()));
                    bool same = now == drawn;
                    drawn = now;
                    return same;
                }
            });
            return drawn;
        }

        [Fact]
        public void Refresh_list_draws_each_folder_ticked_as_stored()
        {
            MainForm main = Start(true);
            // Loading a master is what adds tabPage2, and the list must be on screen for the
            // captures to show it.
            OnUi(() => main.LoadMasterImage(WriteMaster("ticks.jpg", 600, 400)));
            OnUi(() => Get<TabControl>(main, "tabControl1").SelectedTab = Get<TabPage>(main, "tabPage2"));
            AddFolder(main, WriteLibrary("drawn", 2, 11));
            CheckedListBox list = Get<CheckedListBox>(main, "checkedListBox1");
            // button12_Click rereads the folder list before the first capture.
            OnUi(() => Call(main, "button12_Click", main, System.EventArgs.Empty));
            string ticked = DrawnBox(list);
            OnUi(() => list.SetItemChecked(0, false));
            string unticked = DrawnBox(list);
            // The two captures must differ, or the later comparisons would prove nothing.
            Assert.NotEqual(ticked, unticked);
            // After a refresh, the unticked state read back from storage must be drawn exactly as
            // before.
            OnUi(() => Call(main, "button12_Click", main, System.EventArgs.Empty));
            Assert.Equal(unticked, DrawnBox(list));
            OnUi(() => list.SetItemChecked(0, true));
            Assert.Equal(ticked, DrawnBox(list));
            Stop();
        }

        [Fact]
        public void Remove_deletes_the_selected_folder_and_refresh_rereads_the_list()
        {
            MainForm main = Start(true);
            string library = WriteLibrary("remove", 2, 5);
            AddFolder(main, library);
            // Folder registers a second folder, whose entry appears in the list only after the
            // refresh click.
            FolderNode other = OnUi(() => Folder(main, "/elsewhere"));
            Assert.Single(Folders(main));
            OnUi(() => Call(main, "button12_Click", main, System.EventArgs.Empty));
            Assert.Equal(2, Folders(main).Count);

            // With the import paused, the files queued for the other folder keep their order.
            string queued = WriteLibrary("queued", 4, 13);
            FolderNode removed = Folders(main)[0];
            OnUi(() =>
            {
                // Checking checkBox2 pauses the import, so both folders' files stay on the stack.
                Get<CheckBox>(main, "checkBox2").Checked = true;
                main.AddFolderWithImagesToDatabase(other, queued);
                main.AddFolderWithImagesToDatabase(removed, library);
            });
            // These are the ids of the other folder's entries in stack order; removal must leave
            // exactly these, in the same order.
            int[] kept = main.stackForNewAddedFiles.ToArray().Cast<QueueElement>().Where(e => e.IdFolders == other.IdFolders).Select(e => e.IdQueue).ToArray();
            OnUi(() => Get<CheckedListBox>(main, "checkedListBox1").SelectedIndex = 0);
            // button2_Click asks for confirmation, and answering Yes removes the folder selected
            // at index 0.
            OpenAndAnswer(() => Call(main, "button2_Click", main, System.EventArgs.Empty), "MessageBoxForm", null, DialogResult.Yes);
            Assert.Equal(kept, main.stackForNewAddedFiles.ToArray().Cast<QueueElement>().Select(e => e.IdQueue).ToArray());
            Assert.Equal(new[] { other.IdFolders }, Folders(main).Select(f => f.IdFolders).ToArray());
            // The removed folder's two photos are gone and the paused files were never imported,
            // so both tables are empty.
            Assert.Equal(0L, Count(main, "Originals"));
            Assert.Equal(0L, Count(main, "CARCI"));
            Stop();
        }

        [Fact]
        public void Pause_holds_the_queue_which_a_restart_or_continue_imports()
        {
            MainForm main = Start(true);
            string library = WriteLibrary("pause", 4, 6);
            OnUi(() =>
            {
                Get<CheckBox>(main, "checkBox1").Checked = false;
                // Checking checkBox2 before the add holds the files on the stack.
                Get<CheckBox>(main, "checkBox2").Checked = true;
                main.AddFolderWithImagesToDatabase(Folder(main, library), library);
            });
            // Ten pumps 100 ms apart give any worker a second to act. The stack must still hold
            // five entries, although only four photos are imported later.
            for (int i = 0; i < 10; i++)
            {
                System.Threading.Thread.Sleep(100);
                OnUi(() => Application.DoEvents());
            }
            Assert.Equal(5, main.stackForNewAddedFiles.Count);
            Stop();

            // A restart on the same data imports the held queue.
            main = Start(false);
            WaitForImport(main);
            Assert.Equal(4, Folders(main).Single().NumberOfImages);
            Stop();

            // On a fresh start the test pauses, adds the folder and waits; clearing checkBox2 then
            // lets the import run.
            main = Start(true);
            OnUi(() => Get<CheckBox>(main, "checkBox2").Checked = true);
            OnUi(() => main.AddFolderWithImagesToDatabase(Folder(main, library), library));
            System.Threading.Thread.Sleep(300);
            Assert.Equal(5, main.stackForNewAddedFiles.Count);
            OnUi(() => Get<CheckBox>(main, "checkBox2").Checked = false);
            WaitForImport(main);
            Assert.Equal(4, Folders(main).Single().NumberOfImages);
            // Here checkBox1 was not cleared, and pictureBox1 shows an image after the import.
            Assert.NotNull(OnUi(() => Get<PictureBox>(main, "pictureBox1").Image));
            Stop();
        }

        /// <summary>
        /// A 300 x 100 photo: red outer thirds, green middle.
        /// </summary>
        private static string WriteWidePhoto()
        {
            string file = Path.Combine(Path.GetTempPath(), "oblaria-tests", "wide.png");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (Bitmap bitmap = new Bitmap(300, 100))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Red);
                // Lime fills x 100 to 199, the middle third.
                g.FillRectangle(Brushes.Lime, 100, 0, 100, 100);
                bitmap.Save(file, ImageFormat.Png);
            }
            return file;
        }

        [Fact]
        public void Tiles_are_cropped_or_padded_as_exportmode_says_and_small_or_known_photos_are_skipped()
        {
            MainForm main = Start(true);
            string wide = WriteWidePhoto();
            QueueElement element = new QueueElement(0, wide, 1);
            // Opens the cached _b tile for an MD5 and checks that it is 450 × 450. It samples the
            // centre, the middle of the left edge and the middle of the top edge.
            Color[] Tile(string md5)
            {
                using (Bitmap tile = new Bitmap(main.GetFullNameOfCashedFile_old(md5, "_b", "qqq", "qqq")))
                {
                    Assert.Equal(new Size(450, 450), tile.Size);
                    return new[] { tile.GetPixel(225, 225), tile.GetPixel(5, 225), tile.GetPixel(225, 5) };
                }
            }

            // In C1rop mode all three samples come out green, so the square is cut from the green
            // middle and scaled up to 450.
            main.exportmode_global = ENUM_EXPORTMODES.C1rop;
            // Made-up MD5 strings give each mode its own tile file.
            Assert.True(OnUi(() => main.AddFilesToCashedDirectory(element, "aa00000000000000000000000000000a")));
            Color[] crop = Tile("aa00000000000000000000000000000a");
            Assert.True(crop.All(c => c.G > 200 && c.R < 60));

            // fullresolution pads instead: the whole 3:1 picture fits inside the square, so the
            // left edge is red, the centre green and the top row white padding.
            main.exportmode_global = ENUM_EXPORTMODES.fullresolution;
            Assert.True(OnUi(() => main.AddFilesToCashedDirectory(element, "bb00000000000000000000000000000b")));
            Color[] pad = Tile("bb00000000000000000000000000000b");
            Assert.True(pad[0].G > 200 && pad[1].R > 200 && pad[1].G < 60);
            Assert.True(pad[2].R > 200 && pad[2].G > 200 && pad[2].B > 200);

            string small = Path.Combine(Path.GetTempPath(), "oblaria-tests", "small.png");
            WritePhoto(small, 8, 50, Color.Red, Color.Red, Color.Red, Color.Red, ImageFormat.Png);
            // An 8 × 50 picture is refused and no tile is reported.
            Assert.False(OnUi(() => main.AddFilesToCashedDirectory(new QueueElement(0, small, 1), "cc00000000000000000000000000000c")));

            string md5 = main.GetMD5FromFileName(wide);
            // The real MD5 reads as unknown before the insert and known after it. It reads as
            // unknown again once its _b tile is deleted, so the check needs both the row and the
            // cached file.
            Assert.False(OnUi(() => main.isThisMD5InOriginalsExistInDB(md5)));
            OnUi(() => { main.AddFilesToCashedDirectory(element, md5); main.dm_local.InsertNewFileToOriginals(element, md5, false); });
            Assert.True(OnUi(() => main.isThisMD5InOriginalsExistInDB(md5)));
            File.Delete(main.GetFullNameOfCashedFile_old(md5, "_b", "qqq", "qqq"));
            Assert.False(OnUi(() => main.isThisMD5InOriginalsExistInDB(md5)));
            Stop();
        }

        [Fact]
        public void Each_variant_grid_is_the_grid_of_the_picture_turned_as_the_variant_says()
        {
            MainForm main = Start(true);
            string file = Path.Combine(Path.GetTempPath(), "oblaria-tests", "quarters.png");
            // A 450 × 450 picture with one colour per quarter, so each turn and mirror gives a
            // different grid.
            WritePhoto(file, 450, 450, Color.Red, Color.Lime, Color.Blue, Color.Yellow, ImageFormat.Png);
            QueueElement element = new QueueElement(0, file, 1);
            ArrayList variants = OnUi(() =>
            {
                using (Bitmap tile = new Bitmap(file))
                {
                    // Builds every variant from one measured tile.
                    return main.AddToArrayListAllVariants(new ArrayList(), new CARCIElement(tile, element, "m"));
                }
            });
            foreach (CARCIElement variant in variants)
            {
                // Rebuilds each variant by applying its flags to the file and measuring the turned
                // bitmap, whose LabData must match the variant's.
                CellImage cell = new CellImage { fullname = file, Mirror = variant.Mirror, L90 = variant.L90, R90 = variant.R90, R180 = variant.R180 };
                string measured = OnUi(() =>
                {
                    using (Bitmap turned = cell.GetBitmapWithTrans()) return new CARCIElement(turned, element, "m").LabData;
                });
                Assert.Equal(measured, variant.LabData);
                // Parsing LabData back must give the same B9 value.
                CARCIElement read = new CARCIElement { LabData = variant.LabData };
                read.ParseLabData(0);
                Assert.Equal(variant.B9, read.B9);
            }
            using (Bitmap black = new Bitmap(450, 450))
            {
                using (Graphics g = Graphics.FromImage(black)) g.Clear(Color.Black);
                CARCIElement dark = OnUi(() => new CARCIElement(black, element, "m"));
                // Pure black measures zero for L5, A5 and B5.
                Assert.Equal(new short[] { 0, 0, 0 }, new[] { dark.L5, dark.A5, dark.B5 });
            }
            Stop();
        }
    }
}
