/*
 * Drives a CompareAD step through its settings dialog and runs it against a board attached to
 * COM7, checking the palette entry, the stored packets, the line taken and the failure paths.
 * xUnit builds a new instance for each test, so every test gets a fresh step, canvas and board,
 * and Attach replaces any board left under COM7. Dialogs are filled from an Application.Idle
 * handler because ShowDialog blocks until the form closes.
 */
using Flowchart;
using Flowchart.Activity;
using KondoRobot.Rcb4;
using KondoRobot.Rcb4.Dialogs;
using System;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CompareAD.Tests
{
    public class CompareADTests
    {
        private readonly CompareAD step = new CompareAD();
        private readonly ActivityBase onTrue = new ActivityBase();
        private readonly ActivityBase onFalse = new ActivityBase();
        private readonly Rcb4Board board = Rcb4Board.Attach("COM7");

        public CompareADTests()
        {
            // ホストと同じく、キャンバスに Rcb4 と真偽の線をつなぐ
            this.step.MyCanvas = new Canvas { DataPack = new Rcb4 { ComPort = new SerialPort("COM7") } };
            // Lines is read through MyCanvas, so the canvas must be set first.
            this.step.Lines.Add(new Line { From = this.step, To = this.onTrue, ConnectMode = Line.ConnectModes.CONDITIONAL });
            this.step.Lines.Add(new Line { From = this.step, To = this.onFalse, ConnectMode = Line.ConnectModes.NOT_CONDITIONAL });
        }

        /// <summary>
        /// ダイアログが表示されたら、テストの手で入力して閉じる
        /// </summary>
        private DialogResult showDialog(Action<CompareADDialog, NumericUpDown[], ComboBox> fill)
        {
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                var dialog = Application.OpenForms.OfType<CompareADDialog>().FirstOrDefault();
                // The handler may fire before the dialog is open, so it waits for the dialog and
                // unsubscribes first so that fill runs only once.
                if (dialog != null)
                {
                    Application.Idle -= idle;
                    // The NumericUpDown array follows the dialog's add order: the address first,
                    // then the reference.
                    fill(dialog, dialog.Controls.OfType<NumericUpDown>().ToArray(), dialog.Controls.OfType<ComboBox>().Single());
                }
            };
            Application.Idle += idle;
            return ((IActivity)this.step).ShowDialog();
        }

        private void configure(int address, int refAddress, string condition)
        {
            this.showDialog((dialog, fields, conditions) =>
            {
                fields[0].Value = address;
                fields[1].Value = refAddress;
                conditions.SelectedItem = condition;
                // Clicking OK runs ok_Click, which builds the five packets, and closes the dialog
                // with OK.
                dialog.AcceptButton.PerformClick();
            });
        }

        [Fact]
        public void PaletteShowsTheEntryAndClonesAFreshStep()
        {
            this.configure(0x0300, 0x0302, ">=");
            var activity = (IActivity)this.step;
            Assert.Equal("Compare", activity.Group);
            Assert.Equal("CmpAD", activity.BaseName);
            Assert.Contains("<title>アドレスデータを比較する</title>", activity.Description);
            // Even after the step is configured, its clone is a new CompareAD with no commands.
            var clone = Assert.IsType<CompareAD>(activity.Clone());
            Assert.NotSame(this.step, clone);
            Assert.Empty(clone.ProgramCode);
        }

        [Fact]
        public void ConfigureStoresTheCommandsAndShowsThemAgain()
        {
            this.configure(0x0300, 0x0302, ">=");
            var commands = this.step.ProgramCode.ToArray();
            Assert.Equal(new[] { "0B,00,22,8A,04,00,02,03,00,02,C2", "0B,00,22,8C,04,00,00,03,00,02,C2", "09,06,02,8C,04,00,00,00,A1", "0B,07,22,8C,04,00,8A,04,00,02,54", "07,0B,00,00,00,0F,21" }, commands);
            Assert.Equal("[0300] >= [0302]", this.step.Hint);
            // 開き直すと同じ設定が見え、キャンセルではコマンドが変わらない
            // アサートはモーダルループの外で行う
            object[] shown = null;
            // The address is changed to 0x0400 before Cancel, so any unwanted rebuild would show
            // up in ProgramCode.
            Assert.Equal(DialogResult.Cancel, this.showDialog((dialog, fields, conditions) =>
            {
                shown = new object[] { fields[0].Value, fields[1].Value, conditions.Text };
                fields[0].Value = 0x0400;
                dialog.CancelButton.PerformClick();
            }));
            // NumericUpDown.Value is a decimal, and boxed values compare equal only to the same
            // type, hence the casts.
            Assert.Equal(new object[] { (decimal)0x0300, (decimal)0x0302, ">=" }, shown);
            Assert.Equal(commands, this.step.ProgramCode);
        }

        [Fact]
        public void RunTakesTheTrueOrTheFalseLine()
        {
            this.configure(0x0300, 0x0302, ">=");
            this.board.Write(0x0300, 120);
            this.board.Write(0x0302, 100);
            // 120 >= 100 holds; once the reference becomes 121 it no longer does.
            Assert.Same(this.onTrue, this.step.Run());
            this.board.Write(0x0302, 121);
            Assert.Same(this.onFalse, this.step.Run());
        }

        /// <summary>
        /// The values are short words, so "&lt;" with -1 and 1 is true only if -1, stored as
        /// 0xFFFF, is compared as signed.
        /// </summary>
        [Theory]
        [InlineData("==", 5, 5, true)]
        [InlineData(">", 1, 2, false)]
        [InlineData(">=", 2, 2, true)]
        [InlineData("<", -1, 1, true)]
        [InlineData("<=", 3, 2, false)]
        [InlineData("!=", 1, 2, true)]
        public void ConditionComparesTheSignedWordAtAddressWithTheReference(string condition, short address, short reference, bool expected)
        {
            this.configure(0x0100, 0x0200, condition);
            this.board.Write(0x0100, address);
            this.board.Write(0x0200, reference);
            Assert.Same(expected ? this.onTrue : this.onFalse, this.step.Run());
        }

        [Fact]
        public void WrongOrMissingCommandsSendNothingAndStay()
        {
            this.configure(0x0300, 0x0302, "==");
            // A nonzero reference means the first MOV would copy it to 0x048A and change RAM, so
            // unchanged RAM shows that no packet was sent.
            this.board.Write(0x0302, 7);
            var ram = this.board.Ram.ToArray();
            // Changing the opcode byte leaves the checksum 0x54 stale, so the packet no longer
            // adds up.
            this.step.ProgramCode[3] = this.step.ProgramCode[3].Replace("0B,07", "0B,00");
            Assert.Same(this.step, this.step.Run());
            // With only four packets left, the step must also stay put.
            this.step.ProgramCode.RemoveAt(3);
            Assert.Same(this.step, this.step.Run());
            Assert.Equal(ram, this.board.Ram);
        }

        [Fact]
        public void NoBoardOnThePortStays()
        {
            this.configure(0x0300, 0x0302, "==");
            // With no board under COM7, Command.Synchronize fails, and Run must return the step
            // itself.
            Rcb4Board.Attached.Remove("COM7");
            Assert.Same(this.step, this.step.Run());
        }

        [Fact]
        public void NoLineOfTheWantedKindGivesAFreshStep()
        {
            this.configure(0x0300, 0x0302, "==");
            // Both words are zero, so "==" holds and the wanted line is the CONDITIONAL one, which
            // has just been removed.
            this.step.Lines.RemoveAll(line => line.ConnectMode == Line.ConnectModes.CONDITIONAL);
            var next = this.step.Run();
            Assert.NotNull(next);
            Assert.DoesNotContain(next, new[] { this.step, this.onTrue, this.onFalse });
        }
    }
}
