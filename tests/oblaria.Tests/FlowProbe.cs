using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static oblaria.Tests.TestProgram;

namespace oblaria.Tests
{
    public class FlowProbe
    {
        [Fact]
        public void Probe()
        {
            MainForm main = Start(true);
            Console.WriteLine("caption: " + OnUi(() => main.Text));
            string lib = WriteLibrary("probe", 24, 1);
            AddFolder(main, lib);
            Console.WriteLine("list: " + OnUi(() => Get<CheckedListBox>(main, "checkedListBox1").Items[0].ToString()));
            CreateMosaic(main, WriteMaster("m.jpg", 800, 500), 200);
            Console.WriteLine("cells: " + main.SCellDict2.Count);
            OnUi(() => { main.RedrawPanel1(); });
            Stop();
        }
    }
}
