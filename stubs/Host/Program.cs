// Phone stand-in (stubs/Host): the console program. It starts the app as a phone does, then reads one command a line
// from standard input (show, type, tap, pick, select, toggle, menu, back, answer, quit) until quit or the end of input.
using System;

namespace PELROBEX.Host
{
    public static class Program
    {
        public static void Main()
        {
            using (var driver = new Driver(Console.Out))
            {
                driver.Start();
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0) continue;
                    driver.Run(line.Trim());
                    if (line.Trim() == "quit") break;
                }
            }
        }
    }
}
