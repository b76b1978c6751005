/*
 * Starts the program by running the message loop on a new Form1.
 */
using System.Windows.Forms;

namespace DIO
{
    static class Program
    {
        static void Main()
        {
            Application.Run(new Form1());
        }
    }
}
