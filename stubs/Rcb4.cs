// Stand-in for the KondoRobot.Rcb4 library: the host's board connection and the command helpers.
// Synchronize hands the packet to the Rcb4Board attached to the port's name (the cable).
using System.IO.Ports;
using System.Linq;

namespace KondoRobot.Rcb4
{
    public class Rcb4
    {
        public SerialPort ComPort { get; set; }
    }

    public class Command
    {
        public enum DeviceTypes { MEMORY, READ }

        /// <summary>
        /// 送信元から送信先へ count バイト移動する MOV コマンドを作る
        /// </summary>
        public static byte[] Move(DeviceTypes source, DeviceTypes destination, int address, byte dst0, byte dst1, byte dst2, int count)
        {
            // RAM から RAM は 0x22、RAM からシリアルへは 0x20
            byte sub = (byte)(destination == DeviceTypes.READ ? 0x20 : 0x22);
            return Packet(0x00, sub, dst0, dst1, dst2, (byte)address, (byte)(address >> 8), (byte)(address >> 16), (byte)count);
        }

        /// <summary>
        /// コマンドを送り、期待する長さとチェックサムの返事を受け取る
        /// </summary>
        public static bool Synchronize(SerialPort port, byte[] command, ref byte[] answer)
        {
            Rcb4Board board;
            if (!Rcb4Board.Attached.TryGetValue(port.PortName, out board))
            {
                return false;
            }
            var reply = board.Execute(command);
            if (reply == null || reply.Length != answer.Length || !IsWhole(reply))
            {
                return false;
            }
            reply.CopyTo(answer, 0);
            return true;
        }

        /// <summary>
        /// 先頭に長さ、末尾にチェックサムを付ける
        /// </summary>
        internal static byte[] Packet(params byte[] body)
        {
            var packet = new byte[body.Length + 2];
            packet[0] = (byte)packet.Length;
            body.CopyTo(packet, 1);
            for (int i = 0; i < packet.Length - 1; i++)
            {
                packet[packet.Length - 1] += packet[i];
            }
            return packet;
        }

        /// <summary>
        /// 長さバイトとチェックサムが合っているか
        /// </summary>
        internal static bool IsWhole(byte[] packet)
        {
            return packet.Length >= 3 && packet[0] == packet.Length && Packet(packet.Skip(1).Take(packet.Length - 2).ToArray()).SequenceEqual(packet);
        }
    }
}
