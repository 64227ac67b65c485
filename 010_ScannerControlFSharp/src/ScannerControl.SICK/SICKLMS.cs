// SICKLMS.runTelegram, which login and the set* functions call: as SICK.SICKScanner.RunTelegram, on the session's
// TCP or serial link.
using System.IO;
using FParsec;
using Microsoft.FSharp.Core;
using ParsecLib;

namespace ScannerControl.SICK
{
    public static partial class SICKLMS
    {
        /// <summary>
        /// Send a CoLa-A telegram framed by STX/ETX and return the answer without its frame;
        /// an "sFA code" answer is raised as SickScannerException with the SOPAS error text.
        /// </summary>
        public static string runTelegram(string telegram, SickSession session)
        {
            LMSConnectionType connection = session.Connection;
            Stream stream = connection is LMSConnectionType.TCP
                ? ((LMSConnectionType.TCP)connection).Item.GetStream()
                : ((LMSConnectionType.Serial)connection).Item.BaseStream;
            var writer = new StreamWriter(stream);
            var reader = new StreamReader(stream);
            writer.Write((char)2 + telegram + (char)3);
            writer.Flush();
            var answer = ReadStringUntilStx(reader, reader.Read());
            var error = CharParsers.run(Primitives.op_GreaterGreaterDot(CharParsers.pstring<Unit>("sFA "), Parsers.pstringHex2int32), answer);
            if (error.IsFailure)
            {
                return answer;
            }
            var code = ((CharParsers.ParserResult<int, Unit>.Success)error).Item1;
            throw new SickScannerException("sFA " + code + " " + SICKScannerTelegramData.sickScannerErrorMap[code]);
        }
    }
}
