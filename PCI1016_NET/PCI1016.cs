/*
 * Wraps one opened board in an instance that owns its native device handle. OpenBoard checks the
 * board count and opens the board by index, then returns a new instance, or null after printing a
 * message. The read and interrupt methods pass that handle to the DLL and return its status code
 * as an int. The finalizer closes the handle when the instance is collected. The interrupt
 * callback is stored in a field so the DLL can keep calling it between SetBoardIntRoutine and
 * ResetBoardIntRoutine.
 */
using System;
using System.Runtime.InteropServices;

namespace PCI1016_NET
{
    public class PCI1016
    {
        public delegate void dummyEventHandler(object source);

        public event dummyEventHandler dummyEventReceived;

        private int index;
        private IntPtr handle;
        /// <summary>
        /// Keeping the delegate in a field ties its lifetime to the instance, so the pointer given
        /// to the DLL stays valid while the object lives.
        /// </summary>
        DllImport.InterruptFunctionEventHandler interruptFunctionHandler;

        private PCI1016()
        {
            this.index = -1;
            this.handle = IntPtr.Zero;
            this.interruptFunctionHandler = this.InterruptFunction;
            GC.KeepAlive(this.interruptFunctionHandler);
        }

        ~PCI1016() {

            // close board if not closed yet
            DllImport.i_PCI1016_CloseBoard(this.handle);

            this.index = -1;
            this.handle = IntPtr.Zero;
        }

        public static PCI1016 OpenBoard(int index)
        {
            int numberOfBoards;
            IntPtr handle = IntPtr.Zero;

            numberOfBoards = PCI1016.GetBoardCount();
            if (numberOfBoards == -1)
            {
                Console.WriteLine("GetBoardCount failed!");
                return null;
            }
            
            // GetBoardCount returns at most 255, so any index that passes this check fits the byte
            // cast below.
            if(index < 0 || index >= numberOfBoards)
            {
                Console.WriteLine("Invalid index!");
                return null;
            }

            if (DllImport.i_PCI1016_OpenBoardViaIndex((byte)index, out handle) != 0)
            {
                Console.WriteLine("i_PCI1016_OpenBoardViaIndex failed!");
                return null;
            }

            return new PCI1016() { index = index, handle = handle };
        }
        
        /// <summary>
        /// Returns -1 when the DLL reports a nonzero status. Otherwise it returns the count widened
        /// from a byte, 0 to 255.
        /// </summary>
        public static int GetBoardCount()
        {
            byte boardCount = 0;

            if (DllImport.i_PCI1016_GetNumberOfBoards(out boardCount) != 0)
            {
                return -1;
            }

            return boardCount;
        }

        public String GetLastError()
        {
            return Marshal.PtrToStringAnsi(DllImport.pc_PCI1016_GetLastError(this.handle));
        }

        protected virtual void OndummyEventReceived()
        {
            dummyEventReceived?.Invoke(this);
        }


        private void InterruptFunction(IntPtr handle, byte overflow, uint source, uint mask, IntPtr argsPtr, uint argsSize)
        {
            if ((source & 0u) != 0)
            {
                this.OndummyEventReceived();
            }
        }

        /// <summary>
        /// Installs the stored delegate as the native interrupt routine, which stays in place until
        /// ResetBoardIntRoutine is called.
        /// </summary>
        public int SetBoardIntRoutine()
        {
            return DllImport.i_PCI1016_SetBoardIntRoutine(this.handle, this.interruptFunctionHandler);
        }

        public int ResetBoardIntRoutine()
        {
            return DllImport.i_PCI1016_ResetBoardIntRoutine(this.handle);
        }

        public int Read1DigitalInput(byte channel, out byte value)
        {
            return DllImport.i_PCI1016_Read1DigitalInput(this.handle, channel, out value);
        }

        public int Read4DigitalInputs(byte port, out byte value)
        {
            return DllImport.i_PCI1016_Read4DigitalInputs(this.handle, port, out value);
        }

        public int Read8DigitalInputs(byte port, out byte value)
        {
            return DllImport.i_PCI1016_Read8DigitalInputs(this.handle, port, out value);
        }

        public int Read16DigitalInputs(out UInt16 value)
        {
            return DllImport.i_PCI1016_Read16DigitalInputs(this.handle, out value);
        }
    }
}
