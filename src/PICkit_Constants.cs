/*
 * Holds the result codes that PICkit_Functions.DetectPICkit2Device returns to the main window.
 */
namespace gUSB_Programmer
{
    public class PICkit_Constants
    {
        /// <summary>
        /// What DetectPICkit2Device found.
        /// </summary>
        public enum PICkit2USB
        {
            found,
            notFound,
            writeError,
            readError,
            firmwareInvalid,
            bootloader
        }
    }
}
