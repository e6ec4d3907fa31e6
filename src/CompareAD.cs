/*
 * The CompareAD activity reads two signed 16-bit values from RCB4 controller memory over its
 * serial port, compares them using a comparison code stored in its program, and chooses the next
 * flowchart activity from the result. Run parses five comma-separated command strings from
 * ProgramCode, checks a command byte in each, then calls runMoveCommand, runGetValue, runComp and
 * runJump in that order. If any step fails, Run pauses and leaves itself as the next activity.
 * ShowDialog edits the five strings through CompareADDialog and refreshes Hint from the dialog's
 * result.
 */
using Extensions.Collections;
using Extensions.Converter;
using Flowchart;
using Flowchart.Activity;
using KondoRobot.Rcb4;
using KondoRobot.Rcb4.Dialogs;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace CompareAD
{
    public class CompareAD : ActivityBase, IActivity
    {
        public const short CompCarry = 0x800;

        public CompareAD()
            : base()
        {
        }

        #region プロパティ

        /// <summary>
        /// Declared with new, so this hides the base member and is used only through a
        /// CompareAD-typed reference; the same holds for Group, BaseName and Clone.
        /// </summary>
        public new string Description
        {
            get
            {
                return global::CompareAD.Properties.Resource.DescriptionText;
            }
        }

        public new string Group
        {
            get
            {
                return "Compare";
            }
        }

        public new string BaseName
        {
            get
            {
                return "CmpAD";
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// Builds a fresh instance through the parameterless constructor and does not copy this
        /// instance's ProgramCode or Hint.
        /// </summary>
        public new object Clone()
        {
            return new CompareAD();
        }

        /// <summary>
        /// アクティビティ固有の動作を記述
        /// </summary>
        public override ActivityBase Run()
        {
            // チェック中
            this.Checked = true;
            // Keeps Checked true for at least 100 ms before any serial traffic starts.
            Thread.Sleep(100);
            // 次のアクティビティ
            ActivityBase moveTo = this;
            // The whole check needs exactly five command strings; with any other count, nothing is
            // sent and moveTo stays this.
            if (this.ProgramCode.Count == 5)
            {
                var movRefCmd = new ByteList();                               // 基準アドレス、代入アドレスへ移動
                var movAdCmd = new ByteList();                                // 代入アドレスへ移動
                var addAdCmd = new ByteList();                                // 代入アドレスに値を足す
                var addCmd = new ByteList();                                  // 値を足す
                var comCmd = new ByteList();                                  // 比較を行う
                // The positions are fixed: 0 and 1 are the two move commands, 2 and 3 the add
                // commands, 4 the compare command, each parsed from its comma-separated text.
                movRefCmd.CommaText = this.ProgramCode[0].ToString();
                movAdCmd.CommaText = this.ProgramCode[1].ToString();
                addAdCmd.CommaText = this.ProgramCode[2].ToString();
                addCmd.CommaText = this.ProgramCode[3].ToString();
                comCmd.CommaText = this.ProgramCode[4].ToString();
                short adData = 0;
                short refData = 0;
                #region Commandチェック
                // Byte 1 of each command must match its expected code in order (0x00, 0x00, 0x06,
                // 0x07, 0x0B); a mismatch in any one skips all serial traffic.
                if (movRefCmd[1] == 0x00 && movAdCmd[1] == 0x00 && addAdCmd[1] == 0x06 && addCmd[1] == 0x07 && comCmd[1] == 0x0B)
                {
                    if (this.runMoveCommand(movRefCmd, movAdCmd, addAdCmd))
                    {
                        // The slice movAdCmd[3, 2] of the second move command becomes the memory
                        // address that runGetValue reads back.
                        var addr = ByteConverter.ByteArrayToInt(movAdCmd[3, 2]);
                        if (this.runGetValue(addr, ref adData, ref refData))
                        {
                            // Byte 5 of the compare command selects the comparison that runComp
                            // applies.
                            var comData = comCmd[5];
                            bool comResult = this.runComp(comData, adData, refData);
                            moveTo = this.runJump(comResult);
                        }
                        else
                        {
                            // Read failure: pause 200 ms and keep this activity as the next one.
                            Thread.Sleep(200);
                        }
                    }
                    else
                    {
                        Thread.Sleep(200);
                    }
                }
                else
                {
                    Thread.Sleep(200);
                }
                #endregion
            }
            // Cleared on every path before handing off, including the failure paths.
            this.Checked = false;
            // 基底クラスのメソッドを実行（変更不要）
            return base.Run(moveTo);
        }
        /// <summary>
        /// Move系のコマンドを送信する
        /// </summary>
        private bool runMoveCommand(ByteList moveRefCmd, ByteList moveAdCmd, ByteList addAdCmd)
        {
            // The as-cast yields null when DataPack is not an Rcb4, and reading ComPort then
            // throws a NullReferenceException.
            SerialPort comport = (MyCanvas.DataPack as Rcb4).ComPort;
            byte[] ackData = new byte[0x04];
            byte[] ackData2 = new byte[0x05];
            // The three commands go out in order, and the first failed Synchronize returns false
            // at once, so later commands are not sent.
            if (!Command.Synchronize(comport, moveRefCmd.Bytes, ref ackData))    // 参照アドレス
            {
                return false;
            }

            if (!Command.Synchronize(comport, moveAdCmd.Bytes, ref ackData))    // 代入アドレス
            {
                return false;
            }

            if (!Command.Synchronize(comport, addAdCmd.Bytes, ref ackData2))   // 代入アドレスを足す
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 値取得のコマンドを送信する
        /// </summary>
        private bool runGetValue(int adAddr, ref short adData, ref short refData)
        {
            SerialPort comport = (MyCanvas.DataPack as Rcb4).ComPort;
            // One five-byte acknowledge buffer serves both reads; the value sits in bytes 2 and 3.
            byte[] ackData = new byte[0x05];
            var readAdCmd = new ByteList();
            // 代入アドレスの値を読み取る
            readAdCmd.Bytes = Command.Move(Command.DeviceTypes.MEMORY, Command.DeviceTypes.READ, adAddr, 0x00, 0x00, 0x00, 0x02);
            if (!Command.Synchronize(comport, readAdCmd.Bytes, ref ackData))
            {
                return false;
            }
            // The cast to short keeps the low 16 bits, so a converted 65535 becomes -1, and every
            // comparison in runComp is signed.
            adData = (short)ByteConverter.ByteArrayToInt(new byte[] { ackData[2], ackData[3] });
            // 参照アドレスの値を読み取る
            int refAdr = 0x048A;
            var readRefCmd = new ByteList();
            readRefCmd.Bytes = Command.Move(Command.DeviceTypes.MEMORY, Command.DeviceTypes.READ, refAdr, 0x00, 0x00, 0x00, 0x02);
            // Reuses ackData, so adData must be extracted before this read overwrites it.
            if (!Command.Synchronize(comport, readRefCmd.Bytes, ref ackData))
            {
                return false;
            }
            refData = (short)ByteConverter.ByteArrayToInt(new byte[] { ackData[2], ackData[3] });
            return true;
        }
        /// <summary>
        /// 比較条件により条件成立かを判断する
        /// </summary>
        private bool runComp(byte comp, short adData, short refData)
        {
            bool result = false;
            // Codes 0x05, 0x0A, 0x0F, 0x08, 0x0D and 0x04 map to ==, >, >=, <, <= and !=. For
            // example, 0x0A with adData 300 and refData 200 gives true. Codes 0x06, 0x07, 0x09 and
            // any unlisted code give false.
            switch (comp)
            {
                case 0x05: // 参照アドレスとの比較
                    if (adData == refData)
                    {
                        result = true;
                    }
                    break;
                case 0x0A:
                    if (adData > refData)
                    {
                        result = true;
                    }
                    break;
                case 0x0F:
                    if (adData >= refData)
                    {
                        result = true;
                    }
                    break;
                case 0x08:
                    if (adData < refData)
                    {
                        result = true;
                    }
                    break;
                case 0x0D:
                    if (adData <= refData)
                    {
                        result = true;
                    }
                    break;
                case 0x04:
                    if (adData != refData)
                    {
                        result = true;
                    }
                    break;
                case 0x06:
                    return false;
                case 0x07:
                    return false;
                case 0x09:
                    return false;
            }
            return result;
        }
        /// <summary>
        /// Jumpの引数から次のアクティビティーを決定する
        /// </summary>
        private ActivityBase runJump(bool flag)
        {
            // Returned unchanged when no outgoing line from this activity has the wanted connect
            // mode.
            ActivityBase activity = new ActivityBase();
            if (flag)
            {
                // A true result follows the first CONDITIONAL line leaving this activity; a false
                // result follows the first NOT_CONDITIONAL one. Lines from other activities are
                // ignored.
                foreach (Line line in Lines)
                {
                    if (line.ConnectMode == Line.ConnectModes.CONDITIONAL)
                    {
                        if (line.From == this)
                        {
                            activity = line.To;
                            break;
                        }
                    }
                }
            }
            else
            {
                foreach (Line line in Lines)
                {
                    if (line.ConnectMode == Line.ConnectModes.NOT_CONDITIONAL)
                    {
                        if (line.From == this)
                        {
                            activity = line.To;
                            break;
                        }
                    }
                }
            }
            return activity;
        }
        /// <summary>
        /// コマンド設定ダイアログを開く
        /// </summary>
        public DialogResult ShowDialog()
        {
            var dialog = new CompareADDialog();
            dialog.Rcb4Settings = MyCanvas.DataPack as KondoRobot.Rcb4.Rcb4;
            dialog.ActiveActivity = this;
            // Existing commands are handed over only when all five are present; otherwise the
            // dialog starts with an empty program.
            if (this.ProgramCode.Count == 5)
            {
                foreach (string line in this.ProgramCode)
                {
                    dialog.ProgramCode.Add(line);
                }
            }
            var result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                // On OK the program is replaced wholesale, so an incomplete set from the dialog
                // makes Run skip its checks on the next pass.
                this.ProgramCode.Clear();
                foreach (string line in dialog.ProgramCode)
                {
                    this.ProgramCode.Add(line);
                }
                // The dialog's Hint is used only for a complete five-command program; otherwise
                // Hint falls back to the resource description text.
                if (this.ProgramCode.Count == 5)
                {
                    this.Hint = dialog.Hint;
                }
                else
                {
                    this.Hint = global::CompareAD.Properties.Resource.DescriptionText;
                }
            }
            // 閉じたダイアログを破棄する
            dialog.Dispose();
            return result;
        }
        #endregion
    }
}
