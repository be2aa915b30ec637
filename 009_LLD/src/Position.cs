/*
 * Sequential layout keeps Row before Column in memory.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
struct Position
{
    public int Row;
    public int Column;
}
