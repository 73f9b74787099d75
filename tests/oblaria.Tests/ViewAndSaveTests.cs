/*
 * Each test starts the program fresh, since xUnit builds a new instance per test. It adds a
 * library of 20 generated photos and builds a 96-cell mosaic from a 600 by 400 master, then drives
 * tabs 4 and 5 from there. Private click and zoom handlers are called through reflection on the
 * window's thread, and the results are read back from the form's fields and controls. Rendering is
 * checked through the block PNG files the view writes under BaseFolder\temp. Saving starts the
 * program's save thread directly and answers its end message box.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using oblaria.EffectFactories;
using EasyDigitalPhotoEditor.EffectFactories;
using Xunit;
using static oblaria.Tests.TestProgram;

namespace oblaria.Tests
{
    /// <summary>
    /// Tab 4 (output view, zoom, navigator, choosing a cell's photo, overlay) and tab 5 (size and
    /// Save as), on one mosaic built once.
    /// </summary>
    public class ViewAndSaveTests : IDisposable
    {
        private readonly MainForm main;

        public ViewAndSaveTests()
        {
            main = Start(true);
            AddFolder(main, WriteLibrary("view", 20, 9));
            CreateMosaic(main, WriteMaster("view.jpg", 600, 400), 96);
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Handlers are called with a left-button MouseEventArgs at panel coordinates, as a real
        /// press would deliver them.
        /// </summary>
        private void Click(string handler, Control control, int x, int y)
        {
            OnUi(() => Call(main, handler, control, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)));
        }

        /// <summary>
        /// The zoom handler reads only the button's Tag, so a fresh Button carrying the tag stands
        /// for the toolbar button.
        /// </summary>
        private void Zoom(string tag)
        {
            OnUi(() => Call(main, "OutputViewZoom_Click", new Button { Tag = tag }, EventArgs.Empty));
        }

        private string BlockFile(SCell2 first)
        {
            // Side in pixels of one first-level block at the current view zoom. At view size 8
            // with intLevels of 2 it is 8 * 2 = 16, giving the file name 16_devided_<id>.png.
            int side = main.intLastLevelSizeForView * (int)Math.Pow(2, main.intLevels - 1);
            return Path.Combine(BaseFolder, "temp", side + "_devided_" + first.id + ".png");
        }

        private Color BlockCentre(SCell2 first)
        {
            // The pixel at a quarter of width and height lies inside the block's top-left part.
            // For a 16-pixel block it is (4, 4), the same spot the overlay test reads from the
            // master.
            using (Bitmap block = new Bitmap(BlockFile(first))) return block.GetPixel(block.Width / 4, block.Height / 4);
        }

        [Fact]
        public void The_output_view_draws_every_block_and_the_zoom_steps_stop_at_their_ends()
        {
            Panel panel1 = Get<Panel>(main, "panel1");
            OnUi(() => main.RedrawPanel1());
            Assert.Equal(8, main.intLastLevelSizeForView);
            // 96 cells on a 600 by 400 master give 12 by 8 blocks, because 12 * 8 = 96 and 12:8 =
            // 600:400. At 16 pixels a block, that is 192 by 128.
            Assert.Equal(new Size(12 * 16, 8 * 16), OnUi(() => panel1.AutoScrollMinSize));
            Assert.All(main.arrayFirstLevelSCell2.Cast<SCell2>(), first => Assert.True(File.Exists(BlockFile(first))));

            Zoom("ZOOMIN");
            Assert.Equal(16, main.intLastLevelSizeForView);
            Assert.Equal(new Size(12 * 32, 8 * 32), OnUi(() => panel1.AutoScrollMinSize));
            // After MAX, a further ZOOMIN leaves the size at 64, so 64 is the top step.
            Zoom("MAX");
            Zoom("ZOOMIN");
            Assert.Equal(64, main.intLastLevelSizeForView);
            // After MIN, a further ZOOMOUT leaves the size at 2, so 2 is the bottom step.
            Zoom("MIN");
            Zoom("ZOOMOUT");
            Assert.Equal(2, main.intLastLevelSizeForView);
            Zoom("ZOOM4");
            Assert.Equal(16, main.intLastLevelSizeForView);
        }

        [Fact]
        public void A_click_selects_the_cell_under_it_and_a_click_on_a_candidate_puts_that_photo_in_it()
        {
            // A cell outside column 0 is chosen so that its left boundary at fx * 16 is a separate
            // pixel column inside the panel.
            SCell2 first = main.arrayFirstLevelSCell2.Cast<SCell2>().First(c => !c.bool_isthisdvided_block && c.intXOfLevel > 0);
            int fx = first.intXOfLevel;
            int side = 16;
            Panel panel1 = Get<Panel>(main, "panel1");
            // A press exactly on the cell's left boundary is expected to select nothing (-1),
            // while 5 pixels inside selects it.
            Click("panel1_MouseDown", panel1, fx * side, first.intYOfLevel * side + 5);
            Assert.Equal(-1, Get<int>(main, "numberOfSelectedImage1"));
            Click("panel1_MouseDown", panel1, fx * side + 5, first.intYOfLevel * side + 5);
            Assert.Equal(first.id, Get<int>(main, "numberOfSelectedImage1"));
            Assert.Equal(1, first.selected);

            // A press at the navigator's corner clears the selection again.
            Click("panel2_MouseDown", Get<Panel>(main, "panel2"), 0, 0);
            Assert.Equal(-1, Get<int>(main, "numberOfSelectedImage1"));
            // In the navigator each first-level cell is 4 * 2 = 8 pixels, so +1 lands inside the
            // chosen cell.
            int navigator = 4 * 2;
            Click("panel2_MouseDown", Get<Panel>(main, "panel2"), fx * navigator + 1, first.intYOfLevel * navigator + 1);
            Assert.Equal(first.id, Get<int>(main, "numberOfSelectedImage1"));
            // The navigator preview keeps the ratio size_ax:size_by, checked by cross-multiplying
            // to avoid integer division.
            Assert.Equal(main.imgForPreview_Navigator.Width * main.size_by, main.imgForPreview_Navigator.Height * main.size_ax);

            Panel panel3 = Get<Panel>(main, "panel3");
            // This repeats the candidate grid layout: usable width is the panel width less a
            // vertical scrollbar and 6, with columns of about 73 pixels. A width of 300 gives 4
            // columns of (300 - 12) / 4 = 72 pixels.
            int width = OnUi(() => panel3.Width) - evlalin.PlatformInvokeUSER32.GetSystemMetrics(evlalin.PlatformInvokeUSER32.SM_CXVSCROLL) - 6;
            int columns = Math.Max(1, (int)(width / 73.0));
            int itemSize = (width - columns * 3) / columns;
            string photo = ((CellImage)main.cellImages_2x2Box[first.newid]).MD5;
            // The candidate picked must show a different photo by MD5, otherwise putting it in the
            // cell would leave the block pixels unchanged.
            int other = Array.FindIndex(first.array, id => ((CellImage)main.cellImages_2x2Box[id]).MD5 != photo);
            Color before = BlockCentre(first);
            // Each tile starts 3 pixels in and steps by itemSize + 3. The press lands on the
            // centre of the tile at row other / columns and column other % columns.
            Click("panel3_MouseDown", panel3, 3 + (other % columns) * (itemSize + 3) + itemSize / 2, 3 + (other / columns) * (itemSize + 3) + itemSize / 2);
            Assert.Equal(first.array[other], first.newid);
            // The block file is rewritten with the new photo, so the sampled pixel changes.
            Assert.NotEqual(before, BlockCentre(first));

            // With a last row only partly filled, the candidates still scroll down to it.
            int count = first.array.Length;
            // This is the smallest column count from 2 that does not divide the candidate count,
            // so the last row is partly filled. count + 1 never divides count, so First always
            // finds one. With 6 candidates it picks 4.
            int wanted = Enumerable.Range(2, count).First(c => count % c != 0);
            // A preview size of width / wanted - 3 makes the grid lay out exactly wanted columns.
            Set(main, "int_sizeOfPreviews", width / wanted - 3);
            OnUi(() => panel3.Refresh());
            // Rows are count / wanted + 1, counting the partial row. With 6 and 4 that is 2 rows
            // of item + 3 pixels each.
            Assert.Equal((count / wanted + 1) * ((width - wanted * 3) / wanted + 3), OnUi(() => panel3.AutoScrollMinSize.Height));

            OnUi(() => Call(main, "SrcViewZoomOut_Click", main, EventArgs.Empty));
            Assert.Equal(2, Get<int>(main, "SourceZoomFactor"));
            // Five zoom-ins from 2 end at 16, so the source zoom stops growing there.
            OnUi(() => { for (int i = 0; i < 5; i++) Call(main, "SrcViewZoomIn_Click", main, EventArgs.Empty); });
            Assert.Equal(16, Get<int>(main, "SourceZoomFactor"));
            OnUi(() => Call(main, "bmaxZoom_Click", main, EventArgs.Empty));
            Assert.Equal(8, Get<int>(main, "SourceZoomFactor"));
        }

        [Fact]
        public void The_overlay_tints_the_cells_toward_the_master_picture_and_none_takes_it_off()
        {
            SCell2 first = main.arrayFirstLevelSCell2.Cast<SCell2>().First(c => !c.bool_isthisdvided_block);
            OnUi(() => main.RedrawPanel1());
            Color plain = BlockCentre(first);
            OnUi(() =>
            {
                // Both controls are set on the window's thread, so their change handlers update
                // the colorization fields the next lines check.
                Get<RadioButton>(main, "radioButton_classic").Checked = true;
                Get<MB.Controls.ColorSlider>(main, "colorSlider1").Value = 255;
            });
            Assert.Equal(new[] { 1, 255 }, new[] { main.intTypeOfColorization, main.intLevelOfColorization });
            Assert.Equal("100%", OnUi(() => Get<Label>(main, "label_overlayPercent").Text));
            Assert.True(OnUi(() => Get<Button>(main, "button_applyOverlay").Enabled));
            // Applying disables the button until a setting changes again.
            OnUi(() => Call(main, "button_applyOverlay_Click", main, EventArgs.Empty));
            Assert.False(OnUi(() => Get<Button>(main, "button_applyOverlay").Enabled));
            Color tinted = BlockCentre(first);
            Color master = OnUi(() =>
            {
                // The master part of the cell rendered at 16 pixels, sampled at (4, 4), matches
                // the block spot BlockCentre reads.
                using (Bitmap b = (Bitmap)Call(main, "GetMasterImagePartOfCell", first, 16)) return b.GetPixel(4, 4);
            });
            // At full level the tinted block may differ from the master by less than 40 in the
            // summed R, G and B.
            Assert.True(Math.Abs(tinted.R - master.R) + Math.Abs(tinted.G - master.G) + Math.Abs(tinted.B - master.B) < 40);
            OnUi(() => Get<RadioButton>(main, "radioButton_advanced").Checked = true);
            Assert.Equal(2, main.intTypeOfColorization);
            OnUi(() =>
            {
                Get<RadioButton>(main, "radioButton_none").Checked = true;
                Call(main, "button_applyOverlay_Click", main, EventArgs.Empty);
            });
            // Applying "none" must restore the untinted block exactly, not just approximately.
            Assert.Equal(plain, BlockCentre(first));
        }

        [Fact]
        public void Both_blends_are_invisible_at_level_0_and_full_at_level_255()
        {
            using (Bitmap background = new Bitmap(2, 1))
            using (Bitmap overlay = new Bitmap(2, 1))
            {
                background.SetPixel(0, 0, Color.FromArgb(200, 100, 50));
                background.SetPixel(1, 0, Color.FromArgb(0, 255, 128));
                overlay.SetPixel(0, 0, Color.FromArgb(255, 255, 255));
                overlay.SetPixel(1, 0, Color.FromArgb(0, 0, 0));
                TransparentFilterFactory_last2 transparent = new TransparentFilterFactory_last2 { int_TransparentLevel = 0 };
                // At level 0 the transparent filter gives the overlay zero alpha, so it adds
                // nothing.
                using (Bitmap none = (Bitmap)transparent.CreateImageAfterTransparentFilter1(overlay)) Assert.Equal(0, none.GetPixel(0, 0).A);
                transparent.int_TransparentLevel = 255;
                using (Bitmap full = (Bitmap)transparent.CreateImageAfterTransparentFilter1(overlay)) Assert.Equal(Color.FromArgb(255, 255, 255, 255), full.GetPixel(0, 0));
                using (Bitmap soft = (Bitmap)new SoftLightFactory().CreateImageAfterSoftLightFilter1(background, overlay))
                {
                    // Soft light of white over (200, 100, 50) brightens it to (243, 161, 90).
                    // Black over (0, 255, 128) leaves 0 and 255 and halves 128 to 64.
                    Assert.Equal(Color.FromArgb(255, 243, 161, 90), soft.GetPixel(0, 0));
                    Assert.Equal(Color.FromArgb(255, 0, 255, 64), soft.GetPixel(1, 0));
                }
            }
        }

        /// <summary>
        /// Saves as Save as does once its dialog has answered, and waits for the end message.
        /// </summary>
        private Bitmap Save(string name, int filterIndex, out Guid format)
        {
            string file = Path.Combine(Path.GetTempPath(), "oblaria-tests", name);
            // The old file is removed so the final open cannot read output left by an earlier run.
            if (File.Exists(file)) File.Delete(file);
            OnUi(() =>
            {
                main.FileNmaeToSavePhotomosaic = file;
                // The dialog field is set as if Save as had answered, carrying the file name and
                // the filter index that picks the format.
                Set(main, "saveFileDialog1", new SaveFileDialog { FileName = file, FilterIndex = filterIndex });
                main.SetSaveElemetsEnable(false);
                main.boolStartSavingOfMosaicFactoryRunning = true;
                // The save thread works from MainImage2, a 32bpp premultiplied copy of the master
                // taken here on the window's thread.
                Set(main, "MainImage2", ((Bitmap)main.MainImage).Clone(new Rectangle(0, 0, main.MainImage.Width, main.MainImage.Height), PixelFormat.Format32bppPArgb));
                new System.Threading.Thread(main.methodSavingOfMosaic) { IsBackground = true }.Start(0);
            });
            // As in the program, the window's progress timer sees the save running before its end
            // message is answered; only then does it enable the save again when the save ends.
            PumpUntil(() => Get<bool>(main, "bool_firstStart_sp"));
            AnswerMessageBox(DialogResult.OK);
            // Ending means bSave is enabled and the running flag is cleared; checking only one
            // could return before the file is complete.
            PumpUntil(() => Get<Button>(main, "bSave").Enabled && !main.boolStartSavingOfMosaicFactoryRunning);
            using (Bitmap saved = new Bitmap(file))
            {
                format = saved.RawFormat.Guid;
                // Copying into a new Bitmap lets the one opened from the file be disposed, which
                // frees the file.
                return new Bitmap(saved);
            }
        }

        [Fact]
        public void Save_writes_the_mosaic_at_the_size_tab_5_shows_with_the_unregistered_marks()
        {
            OnUi(() => Get<MB.Controls.ColorSlider>(main, "colorSlider_sizeofphotomosaic").Value = 30);
            // Slider 30 with intLevels of 2 gives 720 by 480, that is 345,600 pixels, or 0.3 MP.
            Assert.StartsWith("720*480 pixels(0.3 MP)", OnUi(() => Get<Label>(main, "labelSizeInPixels").Text));
            main.intLevels = 3;
            // One more level doubles both sides, to 1440 by 960, or 1.4 MP. The level is set back
            // to 2 before saving.
            Assert.StartsWith("1440*960 pixels(1.4 MP)", OnUi(() => { main.UpdateLabelWithSize(); return Get<Label>(main, "labelSizeInPixels").Text; }));
            main.intLevels = 2;
            Guid format;
            using (Bitmap jpeg = Save("saved.jpg", 1, out format))
            {
                Assert.Equal(new Size(720, 480), jpeg.Size);
                Assert.Equal(ImageFormat.Jpeg.Guid, format);
                int marks = 0;
                // Every second pixel in both directions is sampled, and those near pure red or
                // pure blue are counted as marks.
                for (int x = 0; x < jpeg.Width; x += 2)
                    for (int y = 0; y < jpeg.Height; y += 2)
                    {
                        Color c = jpeg.GetPixel(x, y);
                        if ((c.R > 230 && c.G < 30 && c.B < 30) || (c.B > 230 && c.R < 30 && c.G < 30)) marks++;
                    }
                Assert.True(marks > 1000);
            }
            string[] names = { "saved.bmp", "saved.tif", "saved.png" };
            Guid[] formats = { ImageFormat.Bmp.Guid, ImageFormat.Tiff.Guid, ImageFormat.Png.Guid };
            for (int i = 0; i < 3; i++)
            {
                // Filter indices 2, 3 and 4 select BMP, TIFF and PNG, checked through the saved
                // file's raw format.
                using (Bitmap saved = Save(names[i], i + 2, out format)) Assert.Equal(formats[i], format);
            }
        }

        [Fact]
        public void A_saved_mosaic_is_tinted_like_the_view()
        {
            main.intTypeOfColorization = 1;
            main.intLevelOfColorization = 255;
            OnUi(() => Get<MB.Controls.ColorSlider>(main, "colorSlider_sizeofphotomosaic").Value = 10);
            Guid format;
            using (Bitmap saved = Save("tinted.png", 4, out format))
            using (Bitmap master = new Bitmap(saved.Width, saved.Height))
            {
                // The master's base-block region is scaled to the saved size so the two pictures
                // line up pixel for pixel.
                using (Graphics g = Graphics.FromImage(master)) g.DrawImage(main.MainImage, new Rectangle(0, 0, master.Width, master.Height), main.srcRect_Of_BaseBlock_OfOriginal, GraphicsUnit.Pixel);
                Color s = saved.GetPixel(3, 3), m = master.GetPixel(3, 3);
                // A full-level tint keeps the saved pixel within 60 of the master in summed
                // channel difference.
                Assert.True(Math.Abs(s.R - m.R) + Math.Abs(s.G - m.G) + Math.Abs(s.B - m.B) < 60);
            }
        }
    }
}
