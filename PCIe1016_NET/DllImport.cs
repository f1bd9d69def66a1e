/*
 * Declares the P/Invoke entry points into PCIe1016.dll that the PCIe1016 wrapper calls: counting
 * and describing boards, opening a board by index or identifier and closing it, reading the DLL,
 * driver and last-error information, installing or removing an interrupt callback, and reading
 * digital inputs 1, 4, 8 or 16 bits at a time. Most calls return a short status where 0 means
 * success, and results come back through out parameters. An opened device handle is passed to each
 * later call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PCIe1016_NET
{
	public class DllImport
	{
		/// <summary>
		/// Cdecl must match how the native library invokes the callback. The delegate instance must
		/// stay referenced while it is installed, or the garbage collector may reclaim the thunk
		/// the native side calls.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void InterruptFunctionEventHandler(IntPtr handle, byte overflow, uint source, uint mask, IntPtr args, uint argsSize);

		[DllImport("PCIe1016.dll")]
		public static extern short i_PCIe1016_GetNumberOfBoards(out byte pb_NbrOfBoards);
		/// <summary>
		/// The caller allocates the StringBuilder and passes its capacity as
		/// dw_IdentifierStringSize for the native side to write into.
		/// </summary>
		[DllImport("PCIe1016.dll")]
		public static extern short i_PCIe1016_GetBoardInformation(byte b_BoardIndex, UInt32 dw_IdentifierStringSize, StringBuilder pc_Identifier, out UInt32 pdw_UINumber, out UInt32 pdw_DeviceNumber, out UInt32 pdw_BusNumber, out UInt32 pdw_BaseAddress0, out UInt32 pdw_BaseAddress1, out UInt32 pdw_BaseAddress2, out UInt32 pdw_BaseAddress3, out byte pb_Interrupt);
		[DllImport("PCIe1016.dll")]
		public static extern short i_PCIe1016_OpenBoardViaIndex(byte b_BoardIndex, out IntPtr ph_DeviceHandle);
		[DllImport("PCIe1016.dll")]
		public static extern short i_PCIe1016_OpenBoardViaIdentifier(string pc_Identifier, out IntPtr ph_DeviceHandle);
		[DllImport("PCIe1016.dll")]
		public static extern short i_PCIe1016_CloseBoard(IntPtr h_DeviceHandle);
		[DllImport("PCIe1016.dll")]
		public static extern short i_PCIe1016_GetDLLVersion(out Int32 pdw_Version);
		[DllImport("PCIe1016.dll")]
		public static extern short i_PCIe1016_GetDeviceDriverVersion(IntPtr h_DeviceHandle, out Int32 pdw_Version);
		/// <summary>
		/// Returns a pointer to a native ANSI string instead of a status, which GetLastError in
		/// PCIe1016 converts with Marshal.PtrToStringAnsi.
		/// </summary>
		[DllImport("PCIe1016.dll")]
		public static extern IntPtr pc_PCIe1016_GetLastError(IntPtr h_DeviceHandle);
		[DllImport("PCIe1016.dll")]
		public static extern short i_PCIe1016_SetBoardIntRoutine(IntPtr h_DeviceHandle, [MarshalAs(UnmanagedType.FunctionPtr)] InterruptFunctionEventHandler interruptFunction);
		[DllImport("PCIe1016.dll")]
		public static extern short i_PCIe1016_ResetBoardIntRoutine(IntPtr h_DeviceHandle);

		[DllImport("PCIe1016.dll")]
		public static extern short i_PCIe1016_Read1DigitalInput(IntPtr deviceHandle, byte channel, out byte value);
		[DllImport("PCIe1016.dll")]
		public static extern short i_PCIe1016_Read4DigitalInputs(IntPtr deviceHandle, byte port, out byte value);
		[DllImport("PCIe1016.dll")]
		public static extern short i_PCIe1016_Read8DigitalInputs(IntPtr deviceHandle, byte port, out byte value);
		[DllImport("PCIe1016.dll")]
		public static extern short i_PCIe1016_Read16DigitalInputs(IntPtr deviceHandle, out UInt16 value);
	}
}
