using System.IO;
using System.Windows.Forms;
using gUSB_Programmer;
using Xunit;

// The windows share one display, and the driver stand-in keeps one programmer's state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace gUSB_Programmer.Tests
{
    static class TestWindow
    {
        public const string Sample =
            ":020000040000FA\n:0400000012345678E8\n:0400100041424344E2\n:020000040030CA\n" +
            ":020000002412C8\n:0200000400F00A\n:0200000048694D\n:00000001FF\n";

        /// <summary>
        /// The main window as the program starts it: shown, so that its Load ran.
        /// </summary>
        public static frmMain Open()
        {
            frmMain form = new frmMain();
            form.Show();
            return form;
        }

        public static void Click(frmMain form, string item)
        {
            foreach (ToolStripMenuItem menu in form.menuStrip1.Items)
            {
                foreach (ToolStripItem entry in menu.DropDownItems)
                {
                    if (entry.Name == item)
                    {
                        entry.PerformClick();
                    }
                }
            }
        }

        /// <summary>
        /// What File → Open does once the dialog chose the file.
        /// </summary>
        public static void OpenHex(frmMain form, string content)
        {
            form.ex.Config.sz255HexFileName = WriteFile(content);
            form.LoadHexFile();
        }

        public static string WriteFile(string content)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, content);
            return path;
        }
    }
}
