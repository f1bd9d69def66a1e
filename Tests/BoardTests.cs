/*
 * Runs one set of xUnit tests against both board classes, with a subclass for each that passes its
 * inputs file name and its static count and open methods as delegates. Every test first rewrites
 * the inputs file with one hex value per line, one line per board, then opens boards. The expected
 * results come from the hex that was written, so board 1's 0xA5C3 must come back at each read
 * width.
 */
using System;
using System.IO;
using PCI1016_NET;
using PCIe1016_NET;
using Xunit;

namespace Tests
{
    // The same tests for both board classes, which have the same public methods but no common type.
    // Each class writes only its own inputs file, which the driver stand-in reads at each call.
    public abstract class BoardTests
    {
        private readonly string inputsFile;
        private readonly Func<int> getBoardCount;
        private readonly Func<int, object> openBoard;

        protected BoardTests(string inputsFile, Func<int> getBoardCount, Func<int, object> openBoard)
        {
            this.inputsFile = inputsFile;
            this.getBoardCount = getBoardCount;
            this.openBoard = openBoard;
        }

        // Board 1 holds A5C3, board 0 its complement, so that a wrong board, port or channel shows.
        private dynamic OpenSecondBoard()
        {
            File.WriteAllText(inputsFile, "5A3C\nA5C3\n");
            return openBoard(1);
        }

        [Fact]
        public void CountsAndOpensBoards()
        {
            File.WriteAllText(inputsFile, "0000\nFFFF\n");
            // Two lines in the file give two boards. Index 2 is past the last line and -1 is
            // negative, so both opens are expected to return null.
            Assert.Equal(2, getBoardCount());
            Assert.NotNull(openBoard(1));
            Assert.Null(openBoard(2));
            Assert.Null(openBoard(-1));

            // A line that is not hex makes the whole file unreadable. The count is then expected
            // to be -1, and even board 0 must fail to open.
            File.WriteAllText(inputsFile, "0000\nnot hex\n");
            Assert.Equal(-1, getBoardCount());
            Assert.Null(openBoard(0));

            // The finalizers close the boards opened above.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        [Fact]
        public void ReadsInputsAtEveryWidth()
        {
            dynamic board = OpenSecondBoard();
            byte value;

            Assert.Equal(0, board.Read16DigitalInputs(out ushort all));
            Assert.Equal(0xA5C3, all);
            // Port 0 is the low byte, so 0xA5C3 splits into 0xC3 and then 0xA5.
            byte[] ports8 = { 0xC3, 0xA5 };
            for (byte port = 0; port < 2; port++)
            {
                Assert.Equal(0, board.Read8DigitalInputs(port, out value));
                Assert.Equal(ports8[port], value);
            }
            // Nibble ports run from low to high, so 0xA5C3 gives 3, C, 5 and A.
            byte[] ports4 = { 0x3, 0xC, 0x5, 0xA };
            for (byte port = 0; port < 4; port++)
            {
                Assert.Equal(0, board.Read4DigitalInputs(port, out value));
                Assert.Equal(ports4[port], value);
            }
            for (byte channel = 0; channel < 16; channel++)
            {
                Assert.Equal(0, board.Read1DigitalInput(channel, out value));
                // Channel n is bit n of 0xA5C3. For example, channel 0 reads 1 and channel 2 reads
                // 0, since 0xC3 is 11000011.
                Assert.Equal((0xA5C3 >> channel) & 1, value);
            }
        }

        [Fact]
        public void OutOfRangeChannelFailsWithLastError()
        {
            dynamic board = OpenSecondBoard();
            Assert.Equal("", board.GetLastError());
            // Valid channels are 0-15, so channel 16 must fail and leave a message where the fresh
            // board had an empty one.
            Assert.NotEqual(0, board.Read1DigitalInput((byte)16, out byte value));
            Assert.NotEqual("", board.GetLastError());
        }

        [Fact]
        public void SetsAndResetsInterruptRoutine()
        {
            dynamic board = OpenSecondBoard();
            Assert.Equal(0, board.SetBoardIntRoutine());
            Assert.Equal(0, board.ResetBoardIntRoutine());
        }
    }

    public class PCIe1016Tests : BoardTests
    {
        public PCIe1016Tests() : base("PCIe1016.inputs", PCIe1016.GetBoardCount, PCIe1016.OpenBoard) { }
    }

    public class PCI1016Tests : BoardTests
    {
        public PCI1016Tests() : base("PCI1016.inputs", PCI1016.GetBoardCount, PCI1016.OpenBoard) { }
    }
}
