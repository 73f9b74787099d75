using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using oblaria;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace oblaria.Tests
{
    /// <summary>
    /// Runs the program's window on one thread of its own, as Program.Main does, and gives the
    /// tests a way to act on it there. HOME is the test run's own folder (see the README), so
    /// My Pictures is a folder the tests may empty.
    /// </summary>
    public static class TestProgram
    {
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private static MainForm form;

        static TestProgram()
        {
            Thread ui = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            classa.UnhandledExceptionManager.AddHandler(true);
        }

        public static string BaseFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Evlalin Photo Collage Maker"); }
        }

        public static string ExeFolder
        {
            get { return Path.GetDirectoryName(typeof(MainForm).Assembly.Location); }
        }

        /// <summary>
        /// Runs the function on the window's thread and returns what it returns.
        /// </summary>
        public static T OnUi<T>(Func<T> function)
        {
            T result = default(T);
            Exception failure = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { result = function(); }
                    catch (Exception e) { failure = e; }
                    done.Set();
                });
                done.Wait();
            }
            if (failure != null) throw new Exception("On the window's thread: " + failure.Message, failure);
            return result;
        }

        public static void OnUi(Action action)
        {
            OnUi<bool>(() => { action(); return true; });
        }

        /// <summary>
        /// Starts the action on the window's thread without waiting for it; the handle is set when
        /// it has run. For actions that open a modal dialog or message box.
        /// </summary>
        public static ManualResetEventSlim OnUiAsync(Action action)
        {
            ManualResetEventSlim done = new ManualResetEventSlim();
            work.Add(() => { try { action(); } finally { done.Set(); } });
            return done;
        }

        /// <summary>
        /// Waits for an open form of the given type name (a modal dialog or message box of the
        /// program's), lets fill act on it on its own thread, then answers it.
        /// </summary>
        public static void AnswerForm(string typeName, Action<Form> fill, DialogResult answer, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (true)
            {
                Form found = null;
                foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (open.GetType().Name == typeName && open.Visible) found = open;
                }
                if (found != null)
                {
                    found.BeginInvoke(new Action(() => { fill?.Invoke(found); found.DialogResult = answer; }));
                    return;
                }
                if (DateTime.Now > end) throw new TimeoutException("No " + typeName + " opened.");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Runs the action, which opens a modal dialog or message box, on the window's thread;
        /// answers that form as AnswerForm does and waits until the action has returned.
        /// </summary>
        public static void OpenAndAnswer(Action open, string typeName, Action<Form> fill, DialogResult answer)
        {
            ManualResetEventSlim done = OnUiAsync(open);
            AnswerForm(typeName, fill, answer);
            Assert.True(done.Wait(60000));
        }

        public static void AnswerMessageBox(DialogResult answer)
        {
            AnswerForm("MessageBoxForm", null, answer);
        }

        public static bool IsFormOpen(string typeName)
        {
            return Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == typeName && f.Visible);
        }

        /// <summary>
        /// Starts the program as Program.Main does and shows its window; a fresh start first
        /// removes what earlier starts left under My Pictures.
        /// </summary>
        public static MainForm Start(bool fresh)
        {
            StartAsync(fresh).Wait();
            return form;
        }

        /// <summary>
        /// Starts the program without waiting: for a start that shows a message box.
        /// </summary>
        public static ManualResetEventSlim StartAsync(bool fresh)
        {
            Stop();
            if (fresh && Directory.Exists(BaseFolder)) Directory.Delete(BaseFolder, true);
            return OnUiAsync(() =>
            {
                form = new MainForm();
                form.Show();
                Application.DoEvents();
            });
        }

        /// <summary>
        /// Closes the window as its close box does.
        /// </summary>
        public static void Stop()
        {
            if (form == null) return;
            OnUi(() => { form.Close(); form.Dispose(); });
            form = null;
        }

        /// <summary>
        /// Lets the window's timers and messages run until the condition holds.
        /// </summary>
        public static void PumpUntil(Func<bool> condition, int seconds = 120)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!OnUi(() => { Application.DoEvents(); return condition(); }))
            {
                if (DateTime.Now > end) throw new TimeoutException("The program did not get there in " + seconds + " s.");
                Thread.Sleep(30);
            }
        }

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
        }

        public static void Set(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] arguments)
        {
            foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name == name && method.GetParameters().Length == arguments.Length) return method.Invoke(target, arguments);
            }
            throw new MissingMethodException(name);
        }

        /// <summary>
        /// A photo of the given size: four quarters of four colours, so that every turn of it
        /// looks different.
        /// </summary>
        public static void WritePhoto(string file, int width, int height, Color a, Color b, Color c, Color d, ImageFormat format)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (Bitmap bitmap = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.FillRectangle(new SolidBrush(a), 0, 0, width / 2, height / 2);
                g.FillRectangle(new SolidBrush(b), width / 2, 0, width - width / 2, height / 2);
                g.FillRectangle(new SolidBrush(c), 0, height / 2, width / 2, height - height / 2);
                g.FillRectangle(new SolidBrush(d), width / 2, height / 2, width - width / 2, height - height / 2);
                bitmap.Save(file, format);
            }
        }

        /// <summary>
        /// A folder of count photos in varied colours, every third one a PNG and the rest JPEGs
        /// of several sizes, half of them in a sub-folder, and one file that is no picture.
        /// </summary>
        public static string WriteLibrary(string name, int count, int seed)
        {
            string folder = Path.Combine(Path.GetTempPath(), "oblaria-tests", name);
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            Random random = new Random(seed);
            Func<Color> colour = () => Color.FromArgb(random.Next(256), random.Next(256), random.Next(256));
            for (int i = 0; i < count; i++)
            {
                string place = i % 2 == 0 ? folder : Path.Combine(folder, "more");
                bool png = i % 3 == 0;
                WritePhoto(Path.Combine(place, "photo" + i + (png ? ".png" : ".jpg")), 60 + 17 * i, 50 + 11 * (count - i),
                    colour(), colour(), colour(), colour(), png ? ImageFormat.Png : ImageFormat.Jpeg);
            }
            File.WriteAllText(Path.Combine(folder, "notes.jpg"), "this is no picture");
            return folder;
        }

        /// <summary>
        /// The folder's node, stored in the database as the program stores a chosen folder.
        /// </summary>
        public static FolderNode Folder(MainForm main, string folder)
        {
            FolderNode node = new FolderNode(folder, new DirectoryInfo(folder).Name, FolderNodeTypes.FOLDERNODE);
            main.dm_local.AddNewGroupFolderNode(ref node, 11);
            return node;
        }

        /// <summary>
        /// Adds the folder as the program does once its folder dialog has answered, and waits
        /// until the import is done.
        /// </summary>
        public static FolderNode AddFolder(MainForm main, string folder)
        {
            FolderNode node = OnUi(() =>
            {
                FolderNode btFolder = Folder(main, folder);
                main.AddFolderWithImagesToDatabase(btFolder, folder);
                main.FillListOfFolders();
                return btFolder;
            });
            WaitForImport(main);
            return node;
        }

        /// <summary>
        /// Waits until every import worker has ended and the window's timer has handled the end,
        /// so that no refill of the folder list is still to come.
        /// </summary>
        public static void WaitForImport(MainForm main)
        {
            PumpUntil(() => main.stackForNewAddedFiles.Count == 0 && main.int_forstatus_N_stackForNewAddedFiles == 0
                && Enumerable.Range(1, 8).All(i => Get<Thread>(main, "thread_" + i)?.IsAlive != true) && !main.bool_Is4ThreadsFinishFlag);
            OnUi(() => main.FillListOfFolders());
        }

        /// <summary>
        /// A master picture: a colour gradient with a few shapes.
        /// </summary>
        public static string WriteMaster(string name, int width, int height)
        {
            string file = Path.Combine(Path.GetTempPath(), "oblaria-tests", name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (Bitmap bitmap = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, width, height), Color.Navy, Color.Orange, 30f))
                    g.FillRectangle(brush, 0, 0, width, height);
                g.FillEllipse(Brushes.White, width / 4, height / 4, width / 3, height / 3);
                g.FillRectangle(Brushes.DarkGreen, width / 2, height / 2, width / 3, height / 4);
                bitmap.Save(file, ImageFormat.Jpeg);
            }
            return file;
        }

        /// <summary>
        /// Loads the master picture, sets the size in cells and presses Create; returns when the
        /// build has ended with tab 4 open.
        /// </summary>
        public static void CreateMosaic(MainForm main, string master, int cells)
        {
            OnUi(() =>
            {
                main.LoadMasterImage(master);
                Get<NumericUpDown>(main, "numericUpDown1").Value = cells;
                Call(main, "button8_Click", main, EventArgs.Empty);
            });
            PumpUntil(() => !main.booltartCreationOfMosaicFactoryRunning && main.is3MosaicCreated
                && Get<TabControl>(main, "tabControl1").SelectedTab == Get<TabPage>(main, "tabPage4"), 300);
        }
    }
}
