// The start: does the host's part (see README.md).
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Console.WriteLine("boot");
    }
}
