// Stand-in for the RCB4 board itself: 64 KiB of RAM that executes MOV 0x22, MOV 0x20 and ADD 0x02
// and answers as the board does; silent on a wrong length, checksum or command.
using System.Collections.Generic;

namespace KondoRobot.Rcb4
{
    public class Rcb4Board
    {
        /// <summary>
        /// ポート名ごとにつながっているボード
        /// </summary>
        public static readonly Dictionary<string, Rcb4Board> Attached = new Dictionary<string, Rcb4Board>();

        public byte[] Ram { get; } = new byte[0x10000];

        public static Rcb4Board Attach(string portName)
        {
            var board = new Rcb4Board();
            Attached[portName] = board;
            return board;
        }

        /// <summary>
        /// RAM に 16 ビットの値を書く
        /// </summary>
        public void Write(int address, short value)
        {
            this.Ram[address] = (byte)value;
            this.Ram[address + 1] = (byte)(value >> 8);
        }

        /// <summary>
        /// パケットを実行して返事を返す（返事がない時は null）
        /// </summary>
        public byte[] Execute(byte[] packet)
        {
            if (!Command.IsWhole(packet))
            {
                return null;
            }
            if (packet.Length == 11 && packet[1] == 0x00)
            {
                int dst = packet[3] | packet[4] << 8;
                int src = packet[6] | packet[7] << 8;
                int count = packet[9];
                if (packet[2] == 0x22)
                {
                    System.Array.Copy(this.Ram, src, this.Ram, dst, count);
                    return Command.Packet(0x00, 0x06);
                }
                if (packet[2] == 0x20)
                {
                    var data = new List<byte> { 0x00 };
                    for (int i = 0; i < count; i++)
                    {
                        data.Add(this.Ram[src + i]);
                    }
                    return Command.Packet(data.ToArray());
                }
            }
            if (packet.Length == 9 && packet[1] == 0x06 && packet[2] == 0x02)
            {
                int dst = packet[3] | packet[4] << 8;
                this.Write(dst, (short)(this.Ram[dst] + (this.Ram[dst + 1] << 8) + packet[6] + (packet[7] << 8)));
                return Command.Packet(0x06, this.Ram[dst], this.Ram[dst + 1]);
            }
            return null;
        }
    }
}
