/*
 * Prints the start screen, then runs each nonblank input line as a command.
 */
using System;

Console.WriteLine(Host.Start());
for (string line; (line = Console.ReadLine()) != null;)
    if (line.Trim().Length > 0) Console.WriteLine(Host.Run(line));
