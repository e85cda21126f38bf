// Stand-in for the script runners ERunner.exe and EMRunner.exe: prints the arguments it got,
// stays alive for about two seconds and exits with 0. It runs no script.
using System;
using System.Threading;

namespace ERunner
{
    static class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine(string.Join(" ", args));
            Thread.Sleep(2000);
        }
    }
}
