/*
 * Wires a CompareAD step to a canvas with a true line and a false line, seeds the board's RAM from
 * the arguments, lets the user configure the step, and then runs it once, printing which line it
 * took.
 */
using Flowchart;
using Flowchart.Activity;
using KondoRobot.Rcb4;
using System;
using System.Globalization;
using System.IO.Ports;
using System.Windows.Forms;

namespace Example
{
    /// <summary>
    /// ホストの代わりに CompareAD をキャンバスに置き、設定して1回実行する
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var rcb4 = new Rcb4 { ComPort = new SerialPort("COM1") };
            // Attach registers the board under the port's name, which is how commands sent on this
            // port reach it.
            var board = Rcb4Board.Attach(rcb4.ComPort.PortName);
            // ADDR=VALUE (16進アドレス=10進の値) をボードの RAM に書く
            foreach (var arg in args)
            {
                var pair = arg.Split('=');
                // For example "300=120" writes 120 little-endian at 0x300 and 0x301; an argument
                // without '=' or a value beyond the short range throws here.
                board.Write(int.Parse(pair[0], NumberStyles.HexNumber), short.Parse(pair[1]));
            }
            var canvas = new Canvas { DataPack = rcb4 };
            var step = new CompareAD.CompareAD { MyCanvas = canvas };
            var onTrue = new ActivityBase();
            var onFalse = new ActivityBase();
            canvas.Lines.Add(new Line { From = step, To = onTrue, ConnectMode = Line.ConnectModes.CONDITIONAL });
            canvas.Lines.Add(new Line { From = step, To = onFalse, ConnectMode = Line.ConnectModes.NOT_CONDITIONAL });

            IActivity activity = step;
            Console.WriteLine("{0}: {1}", activity.Group, activity.BaseName);
            Console.WriteLine(activity.Description);
            // Cancel returns before Run, so no command reaches the board.
            if (activity.ShowDialog() != DialogResult.OK)
            {
                Console.WriteLine("Cancelled: nothing is run.");
                return;
            }
            step.ProgramCode.ForEach(Console.WriteLine);
            Console.WriteLine(step.Hint);
            var next = step.Run();
            Console.WriteLine(next == onTrue ? "Run: the true line (CONDITIONAL)" : next == onFalse ? "Run: the false line (NOT_CONDITIONAL)" : "Run: stays on itself");
        }
    }
}
