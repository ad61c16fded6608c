/*
 * Tests for loading Intel HEX files, both through the main window and through the LoadHex2 reader
 * directly. The window tests load a file and then read back the code, data and configuration
 * views. A reader test returns the first bad line number.
 */
using gUSB_Programmer;
using Xunit;

namespace gUSB_Programmer.Tests
{
    public class HexTests
    {
        [Fact]
        public void OpenShowsTheFileInTheCodeDataAndConfigViews()
        {
            using (frmMain form = TestWindow.Open())
            {
                TestWindow.OpenHex(form, TestWindow.Sample);

                Assert.StartsWith("000000 3412 7856 FFFF ", form.richTextCode.Lines[0]);
                Assert.StartsWith("000010 4241 4443 FFFF ", form.richTextCode.Lines[1]);
                Assert.StartsWith("F00000 48 69 FF ", form.richTextData.Lines[0]);
                Assert.Equal("300000 :", form.grpSetting.Controls[Defines.INDEX_OF_LABEL_ADDRESS_MY].Text);
                Assert.Equal("1224", form.grpSetting.Controls[Defines.INDEX_OF_LABEL_CONFIG_MY].Text);
                Assert.Contains("loaded", form.richTextMessage.Text);

                // The type 04 record sets the upper address to 0x0080, so the data lands at
                // 0x800000. The bytes 11 22 show as the word 2211 because each word is stored low
                // byte first, and 0x11 shows as a dot in the text column.
                TestWindow.OpenHex(form, ":0200000400807A\n:0600000011223344556695\n:00000001FF\n");
                Assert.Equal("800000 2211 4433 6655  .\"3DUf", form.richTextCode.Lines[0]);
            }
        }

        [Fact]
        public void OpenReportsTheLineOfABadChecksum()
        {
            using (frmMain form = TestWindow.Open())
            {
                // The first record's checksum is right: 04+12+34+56+78 sums to 0x118, and the
                // two's complement of 0x18 is E8. The second record sums to 0x11E, so it needs E2,
                // not E3.
                TestWindow.OpenHex(form, ":0400000012345678E8\n:0400100041424344E3\n:00000001FF\n");

                Assert.Contains("error in line 2", form.richTextMessage.Text);
            }
        }

        [Theory]
        [InlineData(":0400000012345678E8\n:00000001FF\n", 0)]
        [InlineData(":0400000012345678E9\n:00000001FF\n", 1)]   // checksum
        [InlineData(":0300000400F00009\n:00000001FF\n", 1)]     // extended address of three bytes
        [InlineData(":0400000012345678E8\n", 2)]                // no end record
        public void ReaderReturnsTheFirstBadLine(string content, long badLine)
        {
            Extern ex = new Extern();
            // The window is built on the same Extern as the reader and all its other parts are
            // null, so LoadHex2 sees whatever FormCreate leaves in that Extern.
            new WinPicPr2(ex, null, null, null, null, null, null, null).FormCreate();

            // 0 means the file is good. A missing end record counts as the line after the last
            // one, so a one-record file gives 2.
            Assert.Equal(badLine, new LoadHex2(ex).LoadHexFile(TestWindow.WriteFile(content), ""));
        }
    }
}
