using System.Net.Sockets;
using System.Text;

namespace Utilities.Extensions
{
    public static class SocketExtensions
    {
        private const int s_ResponseTimeout = 10000;

        /// <summary>
        /// Reads a reply line from a text protocol server (e.g. SMTP) and checks its three digit code.
        /// </summary>
        /// <returns>True if the reply starts with the expected code, false otherwise (or when nothing could be read).</returns>
        public static bool CheckResponse(this Socket socket, int expectedCode)
        {
            if (!socket.Connected)
                return false;

            var response = new byte[1024];
            int bytesRead;
            try
            {
                if (socket.ReceiveTimeout == 0)
                    socket.ReceiveTimeout = s_ResponseTimeout;
                bytesRead = socket.Receive(response, 0, response.Length, SocketFlags.None);
            }
            catch (SocketException)
            {
                return false;
            }

            int responseCode;
            if (bytesRead < 3 || !int.TryParse(Encoding.ASCII.GetString(response, 0, 3), out responseCode))
                return false;

            return responseCode == expectedCode;
        }

        /// <summary>
        /// Sends a text as ASCII.
        /// </summary>
        public static void SendData(this Socket socket, string data)
        {
            var bytes = Encoding.ASCII.GetBytes(data);
            socket.Send(bytes, 0, bytes.Length, SocketFlags.None);
        }
    }
}
