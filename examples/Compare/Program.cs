/*
 * Reads the two files named on the command line, splits each into XChar lists with
 * StringHelper.WideSplit and compares them with RollingHash.ExecuteArray, keeping marks. It prints
 * the returned HTML, then the report line.
 */
using System;
using System.Collections.Generic;
using System.IO;

public static class Program
{
    public static int Main(String[] args)
    {
        // Exits with code 1 unless there are exactly two arguments and both name existing files.
        if (args.Length != 2 || !File.Exists(args[0]) || !File.Exists(args[1]))
        {
            Console.Error.WriteLine("usage: dotnet run --project examples/Compare -- source.txt compare.txt");
            return 1;
        }

        List<XChar> source = StringHelper.WideSplit(File.ReadAllText(args[0]));
        List<XChar> compare = StringHelper.WideSplit(File.ReadAllText(args[1]));
        String report;
        Console.Write(RollingHash.ExecuteArray(source, compare, false, out report));
        Console.WriteLine(report);
        return 0;
    }
}
