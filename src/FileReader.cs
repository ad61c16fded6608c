using System;
using System.Runtime.InteropServices;

namespace gUSB_Programmer
{
    /// <summary>
    /// Opens a file for reading through kernel32 directly; only Open and Close exist here.
    /// </summary>
    class FileReader
    {
        [DllImport("kernel32", SetLastError = true)]
        static extern IntPtr CreateFile
        (
            string FileName,          // file name
            uint DesiredAccess,       // access mode
            uint ShareMode,           // share mode
            uint SecurityAttributes,  // Security Attributes
            uint CreationDisposition, // how to create
            uint FlagsAndAttributes,  // file attributes
            int hTemplateFile         // handle to template file
        );

        [DllImport("kernel32", SetLastError = true)]
        static extern unsafe bool ReadFile
        (
            IntPtr hFile,      // handle to file
            void* pBuffer,    // data buffer
            int NumberOfBytesToRead,  // number of bytes to read
            int* pNumberOfBytesRead, // number of bytes read
            int Overlapped          // overlapped buffer
        );


        [DllImport("kernel32", SetLastError = true)]
        static extern bool CloseHandle
        (
            IntPtr hObject   // handle to object
        );

        private const UInt32 GENERIC_READ = 0x80000000;

        private const UInt32 OPEN_EXISTING = 3;

        private IntPtr handle;

        public Boolean Open(string FileName)
        {
            // Share mode 0 opens the file exclusively, so the call fails while another process
            // holds it open. OPEN_EXISTING fails for a missing file instead of creating one.
            handle = CreateFile(FileName,	        // file name
                 GENERIC_READ,		// access mode
                 0,					// share mode
                 0,					// Security Attributes
                 OPEN_EXISTING,		// how to create
                 0,					// file attributes
                 0);					// handle to template file
            // CreateFile signals failure with INVALID_HANDLE_VALUE (-1) rather than zero, so both
            // values are rejected.
            if (handle != System.IntPtr.Zero && handle != new IntPtr(-1))
                return true;
            else
                return false;
        }

        public Boolean Close()
        {
            return CloseHandle(handle);
        }
    }
}
