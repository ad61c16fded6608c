/*
 * Declares the Microchip USB driver calls and wraps them into one-packet transfers. SendPacket,
 * ReceivePacket and ReceivePacketInt each open both pipes, move one packet with a timeout, and
 * close them again, so no handle stays open between packets. The two handles are shared fields
 * that OpenPipes overwrites and ClosePipes releases, so transfers must not overlap. The
 * updateFirmware methods choose a firmware routine by the part name.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace gUSB_Programmer
{
public partial class GTP_USB
{
	[DllImport("mpusbapi.dll", EntryPoint = "_MPUSBGetDLLVersion")]
	private static extern uint _MPUSBGetDLLVersion ();
	
	[DllImport("mpusbapi.dll", EntryPoint = "_MPUSBGetDeviceCount")]
	internal static extern uint _MPUSBGetDeviceCount (string pVID_PID);
	
	/// <summary>
	/// As OpenPipes uses it, dwDir 0 gives the out handle and 1 the in handle.
	/// </summary>
	[DllImport("mpusbapi.dll", EntryPoint = "_MPUSBOpen")]
	internal static extern unsafe void* _MPUSBOpen (uint instance, string pVID_PID, string pEP, uint dwDir, uint dwReserved);
	
	/// <summary>
	/// pLength receives the number of bytes actually moved; dwMilliseconds bounds the wait.
	/// </summary>
	[DllImport("mpusbapi.dll", EntryPoint = "_MPUSBRead")]
	internal static extern unsafe uint _MPUSBRead (void* handle, void* pData, uint dwLen, uint* pLength, uint dwMilliseconds);
	
	[DllImport("mpusbapi.dll", EntryPoint = "_MPUSBWrite")]
	internal static extern unsafe uint _MPUSBWrite (void* handle, void* pData, uint dwLen, uint* pLength, uint dwMilliseconds);
	
	[DllImport("mpusbapi.dll", EntryPoint = "_MPUSBReadInt")]
	private static extern unsafe uint _MPUSBReadInt (void* handle, uint* pData, uint dwLen, uint* pLength, uint dwMilliseconds);
	
	[DllImport("mpusbapi.dll", EntryPoint = "_MPUSBClose")]
	internal static extern unsafe bool _MPUSBClose (void* handle);
	
	/// <summary>
	/// Lower-case "vid_xxxx&amp;pid_xxxx", the same form PICkit_USB builds with its format string.
	/// </summary>
	private string vid_pid_norm = "vid_04d8&pid_ffa2";
	private unsafe void *myOutPipe;
	private unsafe void *myInPipe;
	/// <summary>
	/// Both directions name the same endpoint; only the dwDir argument of _MPUSBOpen tells the
	/// handles apart.
	/// </summary>
	private string out_pipe = "\\MCHP_EP1";
	private string in_pipe = "\\MCHP_EP1";
	
	public uint GetVersion()
	{
		return _MPUSBGetDLLVersion();
	}
	
	public uint CountDevice()
	{
		return _MPUSBGetDeviceCount(this.vid_pid_norm);
	}
                
	public unsafe void OpenPipes()
	{
		// Instance 0 is the first matching unit, so with several units attached only that one is
		// used.
		uint instance = 0u;
		this.myOutPipe = _MPUSBOpen(instance, this.vid_pid_norm, this.out_pipe, 0u, 0u);
		this.myInPipe = _MPUSBOpen(instance, this.vid_pid_norm, this.in_pipe, 1u, 0u);
	}
                
	public unsafe void ClosePipes()
	{
		_MPUSBClose(this.myOutPipe);
		_MPUSBClose(this.myInPipe);
	}
                
	private unsafe void SendPacket(byte* SendData, uint SendLength)
	{
		uint dwMilliseconds = 1000u;
		// Opening here means callers never open the pipes themselves.
		this.OpenPipes();
		uint dwLength = 0u;
		_MPUSBWrite(this.myOutPipe, SendData, SendLength, &dwLength, dwMilliseconds);
		this.ClosePipes();
	}
                
	public unsafe void ReceivePacket(byte* ReceiveData, uint* ReceiveLength)
	{
		uint dwMilliseconds = 1000u;
		// ReceiveLength is in and out: it holds the buffer's capacity on entry and the received
		// count afterwards. Transfer passes 64 and then trims its answer array to that count.
		uint dwLen = *ReceiveLength;
		this.OpenPipes();
		_MPUSBRead(this.myInPipe, ReceiveData, dwLen, ReceiveLength, dwMilliseconds);
		this.ClosePipes();
	}
	
	private unsafe void ReceivePacketInt(uint* ReceiveData, uint* ReceiveLength)
	{
		// Half the timeout of the other transfers.
		uint dwMilliseconds = 500u;
		uint dwLen = *ReceiveLength;
		this.OpenPipes();
		_MPUSBReadInt(this.myInPipe, ReceiveData, dwLen, ReceiveLength, dwMilliseconds);
		this.ClosePipes();
	}
                
	public void testProcess(ProgressBar progressBar, RichTextBox richTextBox)
	{
		progressBar.Value = 10;
		richTextBox.AppendText(Environment.NewLine + "asfasgsdg");
		MessageBox.Show("1");
		progressBar.Value += 10;
		richTextBox.AppendText(Environment.NewLine + "asfasgsdg");
		MessageBox.Show("2");
		progressBar.Value += 10;
		richTextBox.AppendText(Environment.NewLine + "asfasgsdg");
		MessageBox.Show("4");
		richTextBox.AppendText(Environment.NewLine + "asfasgsdg");
		progressBar.Value += 10;
	}

    /// <summary>
    /// A part other than "PIC" or "AVR" does nothing, and a null part throws at Equals.
    /// </summary>
    internal void updateFirmware(string part, ToolStripProgressBar progressBar, RichTextBox richTextBox)
    {
        if (part.Equals("PIC"))
        {
            updateFirmwarePIC(progressBar, richTextBox);
        }
        if (part.Equals("AVR"))
        {
            updateFirmwareAVR(progressBar, richTextBox);
        }
    }

    internal void updateFirmwareBODY2(string part, ToolStripProgressBar progressBar, RichTextBox richTextBox)
    {
        if (part.Equals("PIC"))
        {
            updateFirmwareBODY_PIC2(progressBar, richTextBox);
        }
    }

    /// <summary>
    /// "SEC" and "PRI" choose the boot image; any other name does nothing.
    /// </summary>
    internal void updateFirmwareBOOT(string part, ToolStripProgressBar progressBar, RichTextBox richTextBox)
    {
        if (part.Equals("SEC"))
        {
            updateFirmwareBOOT_SEC(progressBar, richTextBox);
        }
        if (part.Equals("PRI"))
        {
            updateFirmwareBOOT_PRI(progressBar, richTextBox);
        }
    }
}
}
