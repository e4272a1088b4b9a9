// Plain stand-in for AlphaQR.exe, the maker's tool that the AFIP purchases list starts before it
// opens the invoice report. It takes the same arguments (connection string, company, 1, user,
// CAE), says what it was given and ends with exit code 0.
using System;

static class Program
{
    static int Main(string[] args)
    {
        Console.WriteLine("AlphaQR (stand-in): " + string.Join(" | ", args));
        return 0;
    }
}
