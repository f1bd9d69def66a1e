/*
 * Wraps one opened PCIe1016 board around its native device handle. OpenBoard is the only way to
 * get an instance: it checks the index against GetBoardCount, opens the board, and prints a
 * message and returns null on any failure. Instance methods pass the stored handle to the native
 * calls and return their status unchanged. SetBoardIntRoutine installs the delegate built in the
 * constructor, whose target InterruptFunction may raise dummyEventReceived.
 */
using System;
using System.Runtime.InteropServices;

namespace PCIe1016_NET
{
	public class PCIe1016
	{
		private int index;
		private IntPtr handle;
		private DllImport.InterruptFunctionEventHandler interruptFunctionHandler;

		public delegate void dummyEventHandler(object source);

		public event dummyEventHandler dummyEventReceived;

		private PCIe1016()
		{
			this.index = -1;
			this.handle = System.IntPtr.Zero;

			// Holding the delegate in a field ties its lifetime to this object, because the native
			// side keeps only a function pointer once SetBoardIntRoutine installs it.
			this.interruptFunctionHandler = new DllImport.InterruptFunctionEventHandler(this.InterruptFunction);
			GC.KeepAlive(this.interruptFunctionHandler);
		}
		/// <summary>
		/// Runs when the garbage collector reclaims the object; the class has no explicit close
		/// method, so this is where the board handle is closed.
		/// </summary>
		~PCIe1016()
		{
			DllImport.i_PCIe1016_CloseBoard(this.handle);
			this.index = -1;
			this.handle = System.IntPtr.Zero;
		}

		public static PCIe1016 OpenBoard(int index)
		{
			int boardCount;
			IntPtr handle = IntPtr.Zero;

			boardCount = GetBoardCount();
			if (boardCount == -1)
			{
				Console.WriteLine("GetBoardCount failed!");
				return (null);
			}
			// With 2 boards, indexes 0 and 1 pass while 2 or -1 return null; since the count is at
			// most 255, the byte cast below cannot wrap.
			if (index < 0 || index >= boardCount)
			{
				Console.WriteLine("Invalid index!");
				return (null);
			}
			if (DllImport.i_PCIe1016_OpenBoardViaIndex((byte) index, out handle) != 0)
			{
				Console.WriteLine("i_PCIe1016_OpenBoardViaIndex failed!");
				return (null);
			}
			// The initializer overwrites the -1 and zero the constructor sets.
			return (new PCIe1016() { index = index, handle = handle });
		}
		public static int GetBoardCount()
		{
			byte boardCount = 0;
			// -1 stays distinct from every real count, which a byte limits to 0 through 255.
			if (DllImport.i_PCIe1016_GetNumberOfBoards(out boardCount) != 0)
				return (-1);
			return (boardCount);
		}

		public string GetLastError()
		{
			return (Marshal.PtrToStringAnsi(DllImport.pc_PCIe1016_GetLastError(this.handle)));
		}


		protected virtual void OndummyEventReceived()
		{
			if (dummyEventReceived != null)
			{
				dummyEventReceived(this);
			}
		}

		/// <summary>
		/// Called by the native library once SetBoardIntRoutine succeeds; source is tested against
		/// a bit mask to decide whether to raise dummyEventReceived.
		/// </summary>
		private void InterruptFunction(IntPtr handle, byte overflow, uint source, uint mask, IntPtr args, uint argsSize)
		{
			if ((source & 0x0) != 0)
			{
				this.OndummyEventReceived();
			}
		}
		public int SetBoardIntRoutine()
		{
			return (DllImport.i_PCIe1016_SetBoardIntRoutine(this.handle, this.interruptFunctionHandler));
		}
		public int ResetBoardIntRoutine()
		{
			return (DllImport.i_PCIe1016_ResetBoardIntRoutine(this.handle));
		}

		/// <summary>
		/// Each read returns the native status, 0 on success; value should be used only then.
		/// </summary>
		public int Read1DigitalInput(byte channel, out byte value)
		{
			return (DllImport.i_PCIe1016_Read1DigitalInput(this.handle, channel, out value));
		}
		public int Read4DigitalInputs(byte port, out byte value)
		{
			return (DllImport.i_PCIe1016_Read4DigitalInputs(this.handle, port, out value));
		}
		public int Read8DigitalInputs(byte port, out byte value)
		{
			return (DllImport.i_PCIe1016_Read8DigitalInputs(this.handle, port, out value));
		}
		public int Read16DigitalInputs(out UInt16 value)
		{
			return (DllImport.i_PCIe1016_Read16DigitalInputs(this.handle, out value));
		}
	}
}
