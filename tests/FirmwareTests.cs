/*
 * Checks the firmware menu items end to end: each test writes an image file into a firmware folder
 * beside the test binaries, or removes it, opens the main window through TestWindow, clicks a menu
 * item by its name and checks only how the message box ends.
 */
using System;
using System.IO;
using gUSB_Programmer;
using Xunit;

namespace gUSB_Programmer.Tests
{
    public class FirmwareTests
    {
        private static readonly string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "firmware");

        [Theory]
        [InlineData("mnuFirmwarePIC", "BODY_PIC.bin", 3000)]
        [InlineData("mnuFirmwareBODY2", "BODY_PICKIT2.bin", 33)]
        [InlineData("mnuFirmwareBOOTSEC", "BOOT_SEC.bin", 32)]
        [InlineData("mnuFirmwareBOOTPRI", "BOOT_PRI.bin", 1)]
        public void UpdateWritesAndVerifiesThePart(string item, string fileName, int size)
        {
            byte[] image = new byte[size];
            // Seeding Random with the size makes each image the same bytes on every run.
            new Random(size).NextBytes(image);
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(Path.Combine(Folder, fileName), image);

            using (frmMain form = TestWindow.Open())
            {
                TestWindow.Click(form, item);

                // EndsWith checks only the last message, so text left by earlier steps does not
                // matter.
                Assert.EndsWith(" " + fileName + ": " + size + " bytes written, verified", form.richTextMessage.Text);
            }
        }

        [Fact]
        public void UpdateWithoutImageReportsTheMissingFile()
        {
            // With the image removed, the AVR update has no file to send.
            File.Delete(Path.Combine(Folder, "BODY_AVR.bin"));

            using (frmMain form = TestWindow.Open())
            {
                TestWindow.Click(form, "mnuFirmwareAVR");

                Assert.EndsWith(Path.Combine(Folder, "BODY_AVR.bin") + " is missing, nothing was sent", form.richTextMessage.Text);
            }
        }
    }
}
