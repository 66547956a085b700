// Stand-in for the sound engine (an audio program in the real setup, not rebuilt): it listens on
// UDP 127.0.0.1:7000 and prints each OSC message it hears as "address value".
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SoundEngine
{
    public static class Osc
    {
        public const int port = 7000;

        public static void Main()
        {
            using var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            Console.WriteLine("listening on 127.0.0.1:" + port);
            var sender = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                Console.WriteLine(Decode(listener.Receive(ref sender)));
            }
        }

        /// <summary>
        /// One OSC 1.0 message as "address value ...", its int and float arguments in order.
        /// </summary>
        public static string Decode(byte[] message)
        {
            int at = 0;
            string address = ReadString(message, ref at);
            string types = ReadString(message, ref at);
            var words = new List<string> { address };
            foreach (char type in types.TrimStart(','))
            {
                ReadOnlySpan<byte> value = message.AsSpan(at, 4);
                at += 4;
                words.Add(type == 'i'
                    ? BinaryPrimitives.ReadInt32BigEndian(value).ToString(CultureInfo.InvariantCulture)
                    : BinaryPrimitives.ReadSingleBigEndian(value).ToString(CultureInfo.InvariantCulture));
            }
            return string.Join(" ", words);
        }

        private static string ReadString(byte[] message, ref int at)
        {
            int end = Array.IndexOf(message, (byte)0, at);
            string text = Encoding.ASCII.GetString(message, at, end - at);
            at = (end / 4 + 1) * 4;
            return text;
        }
    }
}
