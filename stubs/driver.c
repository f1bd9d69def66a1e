/*
 * Stand-in for the native driver of the PCIe1016 and PCI1016 digital-input boards
 * (PCIe1016.dll, PCI1016.dll) and for the boards themselves, which these machines lack.
 * Compiled once per driver, with BOARD set to PCIe1016 or PCI1016, into
 * libBOARD.dll.so, where .NET's DllImport finds "BOARD.dll" on Linux.
 *
 * The boards and their input levels are read, at each call, from BOARD.inputs in the
 * current directory: one line per board, each line the 16 input levels as a hex number
 * (bit n is channel n). No file: no boards. A line that is not a hex number: the
 * board count fails.
 */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define PASTE(a, b, c) a##b##c
#define JOIN(a, b, c) PASTE(a, b, c)
#define NAME(prefix, name) JOIN(prefix, BOARD, name)
#define TEXT(x) #x
#define STRING(x) TEXT(x)
#define INPUTS STRING(BOARD) ".inputs"

typedef void (*interrupt_routine)(void *handle, uint8_t overflow, uint32_t source, uint32_t mask, void *args, uint32_t argsSize);

struct board
{
	int index;
	interrupt_routine routine;
	char error[128];
};

static int16_t fail(struct board *board, const char *format, ...)
{
	va_list args;
	va_start(args, format);
	if (board != NULL)
		vsnprintf(board->error, sizeof board->error, format, args);
	va_end(args);
	return -1;
}

/* Returns the number of boards in the inputs file, or -1 where a line is not a hex
   number; stores the levels of board `index` in *levels when there is such a board. */
static int read_inputs(int index, uint16_t *levels)
{
	char line[256], *end;
	int count = 0;
	FILE *file = fopen(INPUTS, "r");
	if (file == NULL)
		return 0;
	while (count >= 0 && fgets(line, sizeof line, file) != NULL)
	{
		unsigned long value = strtoul(line, &end, 16);
		if (end == line || end[strspn(end, " \t\r\n")] != '\0' || value > 0xFFFF || strchr(line, '-') != NULL)
			count = -1;
		else if (count++ == index)
			*levels = (uint16_t) value;
	}
	fclose(file);
	return count;
}

/* The current levels of the handle's board, or a non-zero return with the error set. */
static int16_t board_levels(struct board *board, uint16_t *levels)
{
	if (board == NULL)
		return -1;
	if (read_inputs(board->index, levels) <= board->index)
		return fail(board, "board %d is not in %s", board->index, INPUTS);
	return 0;
}

int16_t NAME(i_, _GetNumberOfBoards)(uint8_t *count)
{
	uint16_t unused;
	int boards = read_inputs(-1, &unused);
	if (boards < 0 || boards > 255)
		return -1;
	*count = (uint8_t) boards;
	return 0;
}

int16_t NAME(i_, _OpenBoardViaIndex)(uint8_t index, struct board **handle)
{
	uint8_t count;
	*handle = NULL;
	if (NAME(i_, _GetNumberOfBoards)(&count) != 0 || index >= count)
		return -1;
	*handle = calloc(1, sizeof **handle);
	if (*handle == NULL)
		return -2;
	(*handle)->index = index;
	return 0;
}

int16_t NAME(i_, _CloseBoard)(struct board *board)
{
	if (board == NULL)
		return -1;
	free(board);
	return 0;
}

const char *NAME(pc_, _GetLastError)(struct board *board)
{
	return board == NULL ? "no board handle" : board->error;
}

int16_t NAME(i_, _SetBoardIntRoutine)(struct board *board, interrupt_routine routine)
{
	if (board == NULL || routine == NULL)
		return fail(board, "no interrupt routine");
	board->routine = routine;
	return 0;
}

int16_t NAME(i_, _ResetBoardIntRoutine)(struct board *board)
{
	if (board == NULL)
		return -1;
	board->routine = NULL;
	return 0;
}

/* Reads `width` inputs, from input index * width on, into the lowest bits of *value. */
static int16_t read_part(struct board *board, uint8_t index, int width, uint8_t *value)
{
	uint16_t levels;
	if (index >= 16 / width)
		return fail(board, "%s %d is out of range 0-%d", width == 1 ? "channel" : "port", index, 16 / width - 1);
	if (board_levels(board, &levels) != 0)
		return -1;
	*value = (levels >> (index * width)) & ((1 << width) - 1);
	return 0;
}

int16_t NAME(i_, _Read1DigitalInput)(struct board *board, uint8_t channel, uint8_t *value)
{
	return read_part(board, channel, 1, value);
}

int16_t NAME(i_, _Read4DigitalInputs)(struct board *board, uint8_t port, uint8_t *value)
{
	return read_part(board, port, 4, value);
}

int16_t NAME(i_, _Read8DigitalInputs)(struct board *board, uint8_t port, uint8_t *value)
{
	return read_part(board, port, 8, value);
}

int16_t NAME(i_, _Read16DigitalInputs)(struct board *board, uint16_t *value)
{
	return board_levels(board, value);
}
