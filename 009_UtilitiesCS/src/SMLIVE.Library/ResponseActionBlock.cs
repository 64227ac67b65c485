using System;
using SMLIVE.Library.XMLResponse;

namespace SMLIVE.Library
{
    /// <summary>
    /// What to do with each kind of decoded Control Centre message.
    /// </summary>
    public class ResponseActionBlock
    {
        public Action<ERR> OnERRMessage { get; set; }

        public Action<Connection> OnConnectionMessage { get; set; }
    }
}
