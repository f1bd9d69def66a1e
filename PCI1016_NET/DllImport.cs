/*
 * Declares the P/Invoke entry points into PCI1016.dll that the managed wrapper uses to count
 * boards, open and close them, query versions and error text, install an interrupt callback and
 * read digital inputs. Every import except the error-text one returns an Int16 status, which the
 * wrapper compares with zero where it checks it at all. Most calls take a device handle obtained
 * from one of the open functions. Results come back through out parameters or through a buffer the
 * caller supplies.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PCI1016_NET
{
    public class DllImport
    {
        /// <summary>
        /// Native code calls this with the cdecl convention. A delegate passed as this type must
        /// stay reachable for as long as the board may invoke it; otherwise the function pointer
        /// held by the DLL no longer refers to live managed code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void InterruptFunctionEventHandler(IntPtr handle, byte overflow, uint source, uint mask, IntPtr args, uint argsSize);

        [DllImport("PCI1016.dll", EntryPoint = "i_PCI1016_GetNumberOfBoards")]
        public static extern Int16 i_PCI1016_GetNumberOfBoards(out byte pb_NbrOfBoards);

        /// <summary>
        /// The StringBuilder should be created with at least dw_IdentifierStringSize capacity,
        /// since that size tells the native side how much it may write into pc_Identifier.
        /// </summary>
        [DllImport("PCI1016.dll", EntryPoint = "i_PCI1016_GetBoardInformation")]
        public static extern Int16 i_PCI1016_GetBoardInformation(byte b_BoardIndex, uint dw_IdentifierStringSize, StringBuilder pc_Identifier, out uint pdw_UINumber, out uint pdw_DeviceNumber, out uint pdw_BusNumber, out uint pdw_BaseAddress0, out uint pdw_BaseAddress1, out uint pdw_BaseAddress2, out uint pdw_BaseAddress3, out byte pb_Interrupt);

        [DllImport("PCI1016.dll", EntryPoint = "i_PCI1016_OpenBoardViaIndex")]
        public static extern Int16 i_PCI1016_OpenBoardViaIndex(byte b_BoardIndex, out IntPtr ph_DeviceHandle);

        [DllImport("PCI1016.dll", EntryPoint = "i_PCI1016_OpenBoardViaIdentifier")]
        public static extern Int16 i_PCI1016_OpenBoardViaIdentifier(string pc_Identifier, out IntPtr ph_DeviceHandle);

        [DllImport("PCI1016.dll", EntryPoint = "i_PCI1016_CloseBoard")]
        public static extern Int16 i_PCI1016_CloseBoard(IntPtr h_DeviceHandle);

        [DllImport("PCI1016.dll", EntryPoint = "i_PCI1016_GetDLLVersion")]
        public static extern Int16 i_PCI1016_GetDLLVersion(out Int32 pdw_Version);

        [DllImport("PCI1016.dll", EntryPoint = "i_PCI1016_GetDeviceDriverVersion")]
        public static extern Int16 i_PCI1016_GetDeviceDriverVersion(IntPtr h_DeviceHandle, out Int32 pdw_Version);

        /// <summary>
        /// Returns a raw pointer to native ANSI text rather than a string, so the marshaler neither
        /// copies nor frees it; the caller converts it with Marshal.PtrToStringAnsi.
        /// </summary>
        [DllImport("PCI1016.dll", EntryPoint = "pc_PCI1016_GetLastError")]
        public static extern IntPtr pc_PCI1016_GetLastError(IntPtr h_DeviceHandle);

        [DllImport("PCI1016.dll", EntryPoint = "i_PCI1016_SetBoardIntRoutine")]
        public static extern Int16 i_PCI1016_SetBoardIntRoutine(IntPtr h_DeviceHandle, [MarshalAs(UnmanagedType.FunctionPtr)]InterruptFunctionEventHandler interruptFunction);

        [DllImport("PCI1016.dll", EntryPoint = "i_PCI1016_ResetBoardIntRoutine")]
        public static extern Int16 i_PCI1016_ResetBoardIntRoutine(IntPtr h_DeviceHandle);

        [DllImport("PCI1016.dll", EntryPoint = "i_PCI1016_Read1DigitalInput")]
        public static extern Int16 i_PCI1016_Read1DigitalInput(IntPtr deviceHandle, byte channel, out byte value);

        [DllImport("PCI1016.dll", EntryPoint = "i_PCI1016_Read4DigitalInputs")]
        public static extern Int16 i_PCI1016_Read4DigitalInputs(IntPtr deviceHandle, byte port, out byte value);

        [DllImport("PCI1016.dll", EntryPoint = "i_PCI1016_Read8DigitalInputs")]
        public static extern Int16 i_PCI1016_Read8DigitalInputs(IntPtr deviceHandle, byte port, out byte value);

        [DllImport("PCI1016.dll", EntryPoint = "i_PCI1016_Read16DigitalInputs")]
        public static extern Int16 i_PCI1016_Read16DigitalInputs(IntPtr deviceHandle, out UInt16 value);
    }
}
