using System;
using PCI1016_NET;
using PCIe1016_NET;

// Prints the inputs of every PCIe1016 board, then of every PCI1016 board.
PrintBoards("PCIe1016", PCIe1016.GetBoardCount(), PCIe1016.OpenBoard);
PrintBoards("PCI1016", PCI1016.GetBoardCount(), PCI1016.OpenBoard);

// The two board classes have the same methods but no common type: dynamic calls either.
static void PrintBoards(string name, int count, Func<int, object> openBoard)
{
    Console.WriteLine($"{name}: {count} board(s)");
    for (int index = 0; index < count; index++)
    {
        dynamic board = openBoard(index);
        // OpenBoard returns null when the count fails, the index is out of range or the open
        // fails, so that board is skipped.
        if (board == null)
            continue;
        Console.Write($"  board {index}: ");
        // A nonzero return means the read failed, and the board's last error text is printed
        // instead of the value; 0xA5C3 prints as "0xA5C3".
        Console.WriteLine(board.Read16DigitalInputs(out ushort levels) == 0 ? $"0x{levels:X4}" : board.GetLastError());
        Console.Write("    channels 0-15:");
        for (byte channel = 0; channel < 16; channel++)
            Console.Write(board.Read1DigitalInput(channel, out byte level) == 0 ? $" {level}" : $" {board.GetLastError()}");
        Console.WriteLine();
    }
}
