// Stand-in for the OscCore library's client: each Send is one OSC 1.0 message (the address and the
// type tag, each padded with zeros to 4 bytes, then the big-endian value) in one UDP datagram, sent
// without connecting, so a sound engine that is not listening never makes the game throw.
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace OscCore
{
    public class OscClient
    {
        private Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        private IPEndPoint destination;

        public OscClient(string ipAddress, int port)
        {
            destination = new IPEndPoint(IPAddress.Parse(ipAddress), port);
        }

        public void Send(string address, int value)
        {
            byte[] bytes = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(bytes, value);
            Send(address, "i", bytes);
        }

        public void Send(string address, float value)
        {
            byte[] bytes = new byte[4];
            BinaryPrimitives.WriteSingleBigEndian(bytes, value);
            Send(address, "f", bytes);
        }

        private void Send(string address, string type, byte[] value)
        {
            var message = new List<byte>();
            message.AddRange(Padded(address));
            message.AddRange(Padded("," + type));
            message.AddRange(value);
            socket.SendTo(message.ToArray(), destination);
        }

        private static byte[] Padded(string text)
        {
            byte[] bytes = new byte[(text.Length / 4 + 1) * 4];
            Encoding.ASCII.GetBytes(text, 0, text.Length, bytes, 0);
            return bytes;
        }
    }
}
