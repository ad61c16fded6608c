/*
 * Tests for the programming layer. Some drive the result window and main menu. Others call
 * PIC18_PRG2 and PIC_PRG2 directly, with an Extern holding the device description and the erased
 * flags. Direct tests set the device fields in Extern, or the PIC18 family, before the first call,
 * because the programmers read them from there. The unsafe tests pass fixed word buffers to the
 * PIC18 write routine and then read the memory back to compare it.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using gUSB_Programmer;
using Xunit;

namespace gUSB_Programmer.Tests
{
    public class ProgrammerTests
    {
        private static string RunResult(string job, string parameter)
        {
            using (frmResult frm = new frmResult(job, parameter))
            {
                // Show and one DoEvents pass let the form handle its pending messages before its
                // text is read. The using block disposes the form on return.
                frm.Show();
                Application.DoEvents();
                return frm.txtMessage.Text;
            }
        }

        [Fact]
        public void HardwareTestShowsTwoOkLines()
        {
            // Multiline makes ^ and $ match at each line, so exactly two lines must read "
            // Hardware Ok".
            Assert.Equal(2, Regex.Matches(RunResult("Hardware Test", ""), "^ Hardware Ok$", RegexOptions.Multiline).Count);
        }

        [Theory]
        [InlineData(" PIC18F", " Detect -> 1200")]
        [InlineData(" PIC16F", " Detect -> no device")]
        public void DetectShowsTheDeviceId(string family, string expected)
        {
            Assert.EndsWith(expected, RunResult("Detect Device", family));
        }

        [Fact]
        public void ReadGivesBackWhatProgramWrote()
        {
            using (frmMain form = TestWindow.Open())
            {
                TestWindow.OpenHex(form, TestWindow.Sample);
                TestWindow.Click(form, "mnuDeviceProgram");
                Assert.EndsWith("PIC18F4550 programmed", form.richTextMessage.Text);

                // Loading different data overwrites the buffer, so the read that follows must
                // restore the programmed words from the device, not from the file.
                TestWindow.OpenHex(form, ":040000001122334452\n:040010005566778832\n:00000001FF\n");
                Assert.StartsWith("000000 2211 4433 ", form.richTextCode.Lines[0]);
                TestWindow.Click(form, "mnuDeviceRead");

                Assert.EndsWith("PIC18F4550 read", form.richTextMessage.Text);
                Assert.StartsWith("000000 3412 7856 FFFF FFFF FFFF FFFF FFFF FFFF", form.richTextCode.Lines[0]);
                Assert.StartsWith("000010 4241 4443 FFFF ", form.richTextCode.Lines[1]);
            }
        }

        [Fact]
        public unsafe void WriteCodeMemorySendsEachChunkFromItsTablePointerAndProgramsIt()
        {
            PIC18_PRG2 pic18 = new PIC18_PRG2(null);
            pic18.PIC18F_SetDeviceFamily(Defines.PIC18_FAMILY_4550, 4, 32);
            uint[] words = { 0x0102, 0x0304, 0x0506, 0x0708, 0x090A, 0x0B0C, 0x0D0E, 0x0F10, 0x1112, 0x1314 };
            // There are two extra slots, one guard word on each side of the written range.
            uint[] back = new uint[words.Length + 2];

            fixed (uint* p = words)
            {
                Assert.True(pic18.PIC18F_WriteCodeMemory(0x2000, p, (uint)words.Length));
            }
            // Words are two bytes wide, so reading from 0x1FFE puts 0x2000 in back[1] and 0x2014
            // in back[11]. Both neighbours must stay 0xFFFF.
            Assert.True(pic18.PIC18F_ReadCodeMemory(0x1FFE, back, (uint)back.Length));

            Assert.Equal(0xFFFFu, back[0]);
            Assert.Equal(words, back.Skip(1).Take(words.Length));
            Assert.Equal(0xFFFFu, back[words.Length + 1]);
        }

        [Theory]
        [InlineData(12, 0x00, false, true, true)]    // 12-bit parts are always erased
        [InlineData(14, 0x00, true, true, true)]     // simulation marks all erased
        [InlineData(16, 0x12, false, true, true)]    // PIC18F chip erase
        [InlineData(14, 0x03, false, true, false)]   // 16F62x leaves the flags
        [InlineData(14, 0x99, false, false, false)]  // unknown algorithm
        public void EraseMarksTheMemoriesByAlgorithm(int bits, int algo, bool simulate, bool result, bool erased)
        {
            Extern ex = new Extern();
            ex.PIC_DeviceInfo.iBitsPerInstruction = bits;
            ex.PIC_DeviceInfo.wEraseAlgo = (ushort)algo;
            ex.PIC_PRG_iSimulateOnly = simulate;

            // The erase's return value and the three erased flags are checked separately. The
            // 16F62x case succeeds but leaves the flags false.
            Assert.Equal(result, new PIC_PRG2(ex, null).PIC_PRG_Erase(Defines.PIC_ERASE_ALL));
            Assert.Equal(erased, ex.PicPrg_iCodeMemErased);
            Assert.Equal(erased, ex.PicPrg_iDataMemErased);
            Assert.Equal(erased, ex.PicPrg_iConfMemErased);
        }

        [Fact]
        public void EraseSavesTheCalibrationOnlyBeforeItIsErased()
        {
            Extern ex = new Extern();
            ex.PIC_DeviceInfo.iBitsPerInstruction = 14;
            ex.PIC_DeviceInfo.lCodeMemSize = 0x400;
            ex.PIC_DeviceInfo.lAddressOscCal = 0x3FF;
            ex.PIC_DeviceInfo.wCfgmask_bandgap = 0x3000;
            ex.PIC_PRG_iSimulateOnly = true;
            PIC_PRG2 prg = new PIC_PRG2(ex, null);
            prg.PIC_PRG_Init();

            // The first erase, with the memory not yet erased, stores the oscillator word and the
            // bandgap bits; 0x1000 lies inside the 0x3000 mask.
            prg.PIC_PRG_Erase(Defines.PIC_ERASE_ALL | Defines.PIC_SAVE_CALIBRATION);
            Assert.Equal(0x3478, ex.PIC_lOscillatorCalibrationWord);
            Assert.Equal(0x1000, ex.PIC_lBandgapCalibrationBits);
            ex.PIC_lOscillatorCalibrationWord = 0x3410;
            // Memory is now marked erased, so this erase must not overwrite the value set above
            // with a new read.
            prg.PIC_PRG_Erase(Defines.PIC_ERASE_ALL | Defines.PIC_SAVE_CALIBRATION);

            Assert.Equal(0x3410, ex.PIC_lOscillatorCalibrationWord);
        }

        [Fact]
        public unsafe void BlankCheckComparesEachCodeWord()
        {
            Extern ex = new Extern();
            ex.PIC_DeviceInfo.iBitsPerInstruction = 16;
            ex.PIC_DeviceInfo.lCodeMemSize = 8;
            PIC18_PRG2 pic18 = new PIC18_PRG2(null);
            pic18.PIC18F_SetDeviceFamily(Defines.PIC18_FAMILY_4550, 4, 32);
            uint[] words = Enumerable.Repeat(0xFFFFu, 8).ToArray();
            bool notBlank = true;

            fixed (uint* p = words)
            {
                // All eight words are 0xFFFF, matching lCodeMemSize, so the blank check must clear
                // notBlank.
                pic18.PIC18F_WriteCodeMemory(0, p, 8);
                new PIC_PRG2(ex, null).PIC_PRG_ReadAll(true, &notBlank);
                Assert.False(notBlank);
                // Only the last word changes, which shows the check runs through every word up to
                // the end of code memory.
                words[7] = 0x1234;
                pic18.PIC18F_WriteCodeMemory(0, p, 8);
            }
            new PIC_PRG2(ex, null).PIC_PRG_ReadAll(true, &notBlank);

            Assert.True(notBlank);
        }
    }
}
