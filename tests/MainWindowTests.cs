/*
 * Tests of the main window's start state and menu commands. They are driven through TestWindow,
 * which opens the form and clicks menu items by name. Each check reads the text the window shows:
 * the device label, the code, data and configuration views, and the last message line. The PICkit
 * test depends on its clicks running in order, because each command acts on the unit's state after
 * the previous one.
 */
using gUSB_Programmer;
using Xunit;

namespace gUSB_Programmer.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void StartShowsTheBlankPIC18F4550()
        {
            using (frmMain form = TestWindow.Open())
            {
                Assert.Equal("PIC18F4550", form.lblDevice.Text);
                Assert.Equal("000000 FFFF FFFF FFFF FFFF FFFF FFFF FFFF FFFF  ................", form.richTextCode.Lines[0]);
                Assert.StartsWith("007FF0 ", form.richTextCode.Lines[0x7FF]);
                Assert.Equal("F00000 FF FF FF FF FF FF FF FF  ........", form.richTextData.Lines[0]);
                Assert.StartsWith("F000F8 ", form.richTextData.Lines[31]);
                // The labels step two bytes per configuration word, so index +6 is 0x300000 + 12 =
                // 30000C. Index +7 is empty because only seven words are shown.
                Assert.Equal("30000C :", form.grpSetting.Controls[Defines.INDEX_OF_LABEL_ADDRESS_MY + 6].Text);
                Assert.Equal("FFFF", form.grpSetting.Controls[Defines.INDEX_OF_LABEL_CONFIG_MY + 6].Text);
                Assert.Equal("", form.grpSetting.Controls[Defines.INDEX_OF_LABEL_ADDRESS_MY + 7].Text);
            }
        }

        [Fact]
        public void ProgramWithoutCodeFails()
        {
            using (frmMain form = TestWindow.Open())
            {
                TestWindow.Click(form, "mnuDeviceProgram");

                // With nothing loaded or changed, the program command ends in failure rather than
                // writing a blank image.
                Assert.EndsWith("Programming failed", form.richTextMessage.Text);
            }
        }

        /// <summary>
        /// The unit stays in its bootloader once it entered it, so its commands run in this order.
        /// </summary>
        [Fact]
        public void PICkitMenuDetectsTheUnitThenItsBootloader()
        {
            using (frmMain form = TestWindow.Open())
            {
                // Called directly, before any menu click, detection with these arguments reports
                // notFound. The menu's detect command still finds the unit below.
                Assert.Equal(PICkit_Constants.PICkit2USB.notFound, PICkit_Functions.DetectPICkit2Device(1, true));

                TestWindow.Click(form, "mnuPICkitDetect");
                Assert.EndsWith("PICkit 2: found, firmware 2.32.00, own firmware 1.00.03, unit vid_04d8&pid_0033 Ind.#0", form.richTextMessage.Text);
                TestWindow.Click(form, "mnuPICkitVddOff");
                Assert.EndsWith("PICkit 2: Vdd off", form.richTextMessage.Text);
                TestWindow.Click(form, "mnuPICkitEnterBootloader");
                Assert.EndsWith("PICkit 2: bootloader entered", form.richTextMessage.Text);
                TestWindow.Click(form, "mnuPICkitDetect");
                // Only the last message line is matched, and with Contains, because the bootloader
                // report goes on after the firmware text.
                Assert.Contains("PICkit 2: bootloader, firmware BL 2.1,", form.richTextMessage.Lines[form.richTextMessage.Lines.Length - 1]);
                TestWindow.Click(form, "mnuPICkitMyEnterBootloader");
                Assert.EndsWith("PICkit 2: bootloader entered (own firmware)", form.richTextMessage.Text);
            }
        }
    }
}
