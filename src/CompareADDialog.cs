/*
 * Turns one address-data comparison into five comma-text board packets and a hint when OK is
 * pressed, and on load parses five stored packets back into the controls. ok_Click writes the
 * layout that OnLoad reads at fixed byte positions, so the two must change together. Cancel has no
 * handler and leaves the stored commands as they were.
 */
using Extensions.Collections;
using Extensions.Converter;
using Flowchart.Activity;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace KondoRobot.Rcb4.Dialogs
{
    /// <summary>
    /// アドレスデータ比較の設定ダイアログ
    /// </summary>
    public class CompareADDialog : Form
    {
        // 比較条件 ==, >, >=, <, <=, != のコード
        private static readonly byte[] conditionCodes = { 0x05, 0x0A, 0x0F, 0x08, 0x0D, 0x04 };
        private NumericUpDown address = new NumericUpDown();
        private NumericUpDown refAddress = new NumericUpDown();
        private ComboBox condition = new ComboBox();

        public CompareADDialog()
        {
            this.Text = "アドレスデータを比較する";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ClientSize = new Size(280, 150);
            // The order rows are added sets the Controls order, so the tests find the address
            // field before the reference field.
            this.addRow("アドレス", this.address, 12);
            this.addRow("基準アドレス", this.refAddress, 44);
            this.addRow("比較条件", this.condition, 76);
            foreach (var field in new[] { this.address, this.refAddress })
            {
                field.Hexadecimal = true;
                // With the default minimum of 0, each value fits the two address bytes that
                // ok_Click writes.
                field.Maximum = 0xFFFF;
            }
            this.condition.DropDownStyle = ComboBoxStyle.DropDownList;
            // Item order must match conditionCodes, because both ok_Click and OnLoad map between
            // them by index only.
            this.condition.Items.AddRange(new object[] { "==", ">", ">=", "<", "<=", "!=" });
            this.condition.SelectedIndex = 0;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(100, 112) };
            var cancel = new Button { Text = "キャンセル", DialogResult = DialogResult.Cancel, Location = new Point(185, 112) };
            ok.Click += this.ok_Click;
            this.Controls.Add(ok);
            this.Controls.Add(cancel);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
        }

        #region プロパティ

        public Rcb4 Rcb4Settings { get; set; }

        public ActivityBase ActiveActivity { get; set; }

        public List<string> ProgramCode { get; } = new List<string>();

        public string Hint { get; set; }

        #endregion

        private void addRow(string text, Control field, int top)
        {
            this.Controls.Add(new Label { Text = text, Location = new Point(12, top + 3), AutoSize = true });
            field.Location = new Point(110, top);
            field.Width = 150;
            this.Controls.Add(field);
        }

        /// <summary>
        /// 設定済みのコマンドを表示する
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Any other count, such as the empty list of a new step, keeps the defaults: both
            // addresses 0 and "==".
            if (this.ProgramCode.Count == 5)
            {
                var movRefCmd = new ByteList();
                var movAdCmd = new ByteList();
                var comCmd = new ByteList();
                // Index 0 is the length byte, so bytes 6 and 7 of a MOV packet hold its source
                // address, low byte then high byte; "0B,00,22,8A,04,00,02,03,00,02,C2" gives
                // 0x0302.
                movRefCmd.CommaText = this.ProgramCode[0];
                movAdCmd.CommaText = this.ProgramCode[1];
                comCmd.CommaText = this.ProgramCode[4];
                // 転送元アドレスと比較条件
                this.refAddress.Value = ByteConverter.ByteArrayToInt(movRefCmd[6, 2]);
                this.address.Value = ByteConverter.ByteArrayToInt(movAdCmd[6, 2]);
                // Byte 5 of the last packet is the condition code; for example 0x0F maps back to
                // index 2, ">=".
                this.condition.SelectedIndex = Array.IndexOf(conditionCodes, comCmd[5]);
            }
        }

        /// <summary>
        /// 5つのコマンドとヒントを作る
        /// </summary>
        private void ok_Click(object sender, EventArgs e)
        {
            int ad = (int)this.address.Value;
            int rf = (int)this.refAddress.Value;
            // Clearing keeps exactly five entries on every OK, which is the count OnLoad checks
            // for.
            this.ProgramCode.Clear();
            // Each address goes low byte then high byte, so 0x0302 becomes 02,03, the order OnLoad
            // reads back.
            this.ProgramCode.Add(packet(0x00, 0x22, 0x8A, 0x04, 0x00, (byte)rf, (byte)(rf >> 8), 0x00, 0x02));    // 基準アドレスを比較レジスタへ
            this.ProgramCode.Add(packet(0x00, 0x22, 0x8C, 0x04, 0x00, (byte)ad, (byte)(ad >> 8), 0x00, 0x02));    // アドレスを代入レジスタへ
            this.ProgramCode.Add(packet(0x06, 0x02, 0x8C, 0x04, 0x00, 0x00, 0x00));                               // 代入レジスタに0を足す
            this.ProgramCode.Add(packet(0x07, 0x22, 0x8C, 0x04, 0x00, 0x8A, 0x04, 0x00, 0x02));                   // 代入レジスタと比較レジスタを比べる
            // ">=" is index 2, so it gives code 0x0F and the packet "07,0B,00,00,00,0F,21".
            this.ProgramCode.Add(packet(0x0B, 0x00, 0x00, 0x00, conditionCodes[this.condition.SelectedIndex]));   // ジャンプ先はホストが書き込む
            // For example, address 0x300, ">=" and reference 0x302 give "[0300] >= [0302]".
            this.Hint = string.Format("[{0:X4}] {1} [{2:X4}]", ad, this.condition.Text, rf);
        }

        /// <summary>
        /// 先頭に長さ、末尾にチェックサムを付けてカンマ区切りにする
        /// </summary>
        private static string packet(params byte[] body)
        {
            var cmd = new ByteList();
            // Two extra bytes hold the length and the checksum, so a 9-byte body gives length
            // 0x0B.
            cmd.Bytes = new byte[body.Length + 2];
            cmd.Bytes[0] = (byte)cmd.Bytes.Length;
            body.CopyTo(cmd.Bytes, 1);
            // The last byte starts at zero in the new array and collects the byte sum of
            // everything before it, wrapping modulo 256; "09,06,02,8C,04,00,00,00" sums to 0xA1.
            for (int i = 0; i < cmd.Bytes.Length - 1; i++)
            {
                cmd.Bytes[cmd.Bytes.Length - 1] += cmd.Bytes[i];
            }
            return cmd.CommaText;
        }
    }
}
