/*
 * Reads text replies framed by STX and ETX, and issues text commands for login and configuration.
 * ReadStringUntilStx skips to the start byte and hands off to ReadCharListUntilEtx, which gathers
 * characters into a reversed list. The setters send their telegram through runTelegram and judge
 * the parsed reply, either through the data object or against a fixed acknowledgement string. The
 * nested wrapper classes forward curried function calls one argument at a time.
 */
using FParsec;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using ParsecLib;
using System.Diagnostics;
using System.IO;

namespace ScannerControl.SICK
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class SICKLMS
    {
        /// <summary>
        /// chr is the character already read, and it is prepended before the next read, so the list
        /// comes back reversed. The loop stops at ETX (0x03) or the end-of-stream value −1, and
        /// neither is kept in the list.
        /// </summary>
        internal static FSharpList<char> ReadCharListUntilEtx(StreamReader reader, int chr, FSharpList<char> charList)
        {
            while (chr != '\u0003' && chr != -1)
            {
                var newChr = reader.Read();
                charList = FSharpList<char>.Cons((char)chr, charList);
                chr = newChr;
            }
            return charList;
        }
        internal static string ReadStringUntilStx(StreamReader reader, int chr)
        {
            while (chr != '\u0002' && chr != -1)
            {
                chr = reader.Read();
            }
            // Reverse restores the order in which the characters arrived.
            FSharpList<char> list = ListModule.Reverse(ReadCharListUntilEtx(reader, reader.Read(), FSharpList<char>.Empty));
            return string.Join("", list);
        }
        /// <summary>
        /// Installer and Maintainence each have their own client code and verification string; any
        /// other client type falls to "04" with its own string. The reply must start with "sAN
        /// SetAccessMode " followed by an integer, which resultBinary2Bool turns into the return
        /// value.
        /// </summary>
        public static bool login(SICKScannerTelegramData.ClientType clientType, SickSession session)
        {
            string clientCode;
            switch (clientType.Tag)
            {
                case SICKScannerTelegramData.ClientType.Tags.Installer:
                    {
                        clientCode = "02";
                        break;
                    }
                case SICKScannerTelegramData.ClientType.Tags.Maintainence:
                    {
                        clientCode = "03";
                        break;
                    }
                default:
                    {
                        clientCode = "04";
                        break;
                    }
            }
            string verificationCode;
            switch (clientType.Tag)
            {
                case SICKScannerTelegramData.ClientType.Tags.Installer:
                    {
                        verificationCode = "B21ACE26";
                        break;
                    }
                case SICKScannerTelegramData.ClientType.Tags.Maintainence:
                    {
                        verificationCode = "F4724744";
                        break;
                    }
                default:
                    {
                        verificationCode = "81BE23AA";
                        break;
                    }
            }
            var telegram = "sMN SetAccessMode " + clientCode + " " + verificationCode;
            var ack2 = runTelegram(telegram, session);
            // >>. matches the prefix and keeps only the integer parsed after it.
            var resInt = Parsers.parseResult(CharParsers.run(Primitives.op_GreaterGreaterDot(CharParsers.pstring<Unit>("sAN SetAccessMode "), CharParsers.pint32<Unit>()), ack2));
            return Parsers.resultBinary2Bool(resInt);
        }
        /// <summary>
        /// The data object builds the telegram, parses the reply and decides success itself.
        /// </summary>
        public static bool setAngularFrequencyAndAngularResolution(SICKScannerTelegramData.AngularFrequencyAndAngularResolution angFreqResData, SickSession session)
        {
            var ack = angFreqResData.Parse(runTelegram(angFreqResData.Telegram, session));
            return angFreqResData.Validate<int, int>(ack);
        }
        /// <summary>
        /// Succeeds only when the parsed reply equals "sWA LMDscandatacfg" exactly, with ordinal,
        /// case-sensitive comparison.
        /// </summary>
        public static bool setScanDataConfig(SICKScannerTelegramData.ScanDataCfg scnDataCfg, SickSession session)
        {
            var ack = scnDataCfg.Parse(runTelegram(scnDataCfg.Telegram, session));
            return string.Equals(ack, "sWA " + "LMDscandatacfg");
        }
        /// <summary>
        /// Same rule as setScanDataConfig, but the reply must equal "sWA LMPoutputRange".
        /// </summary>
        public static bool setOutputRange(SICKScannerTelegramData.OutputRange outRng, SickSession session)
        {
            var ack = outRng.Parse(runTelegram(outRng.Telegram, session));
            return string.Equals(ack, "sWA " + "LMPoutputRange");
        }
        /// <summary>
        /// Forwards a char to Inner. CharStringCharFunctionWrapper, then StringCharFunctionWrapper,
        /// then this class take the three arguments of a char → string → char → string function in
        /// turn.
        /// </summary>
        internal sealed class CharFunctionWrapper : FSharpFunc<char, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<char, string> Inner;
            [DebuggerNonUserCode]
            internal CharFunctionWrapper(FSharpFunc<char, string> inner)
            {
                this.Inner = inner;
            }
            public override string Invoke(char arg30)
            {
                return Inner.Invoke(arg30);
            }
        }
        internal sealed class StringCharFunctionWrapper : FSharpFunc<string, FSharpFunc<char, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<char, string>> Inner;
            [DebuggerNonUserCode]
            internal StringCharFunctionWrapper(FSharpFunc<string, FSharpFunc<char, string>> inner)
            {
                this.Inner = inner;
            }
            public override FSharpFunc<char, string> Invoke(string arg20)
            {
                var next = Inner.Invoke(arg20);
                return new SICKLMS.CharFunctionWrapper(next);
            }
        }
        internal sealed class CharStringCharFunctionWrapper : FSharpFunc<char, FSharpFunc<string, FSharpFunc<char, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<char, FSharpFunc<string, FSharpFunc<char, string>>> Inner;
            [DebuggerNonUserCode]
            internal CharStringCharFunctionWrapper(FSharpFunc<char, FSharpFunc<string, FSharpFunc<char, string>>> inner)
            {
                this.Inner = inner;
            }
            public override FSharpFunc<string, FSharpFunc<char, string>> Invoke(char arg10)
            {
                var next = Inner.Invoke(arg10);
                return new SICKLMS.StringCharFunctionWrapper(next);
            }
        }
        internal sealed class StringFunctionWrapper : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;
            [DebuggerNonUserCode]
            internal StringFunctionWrapper(FSharpFunc<string, string> inner)
            {
                this.Inner = inner;
            }
            public override string Invoke(string arg20)
            {
                return Inner.Invoke(arg20);
            }
        }
        /// <summary>
        /// Takes the int of an int → string → string function and wraps the partial result in
        /// StringFunctionWrapper, which then takes the string.
        /// </summary>
        internal sealed class IntStringFunctionWrapper : FSharpFunc<int, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<string, string>> Inner;
            [DebuggerNonUserCode]
            internal IntStringFunctionWrapper(FSharpFunc<int, FSharpFunc<string, string>> inner)
            {
                this.Inner = inner;
            }
            public override FSharpFunc<string, string> Invoke(int arg10)
            {
                var next = Inner.Invoke(arg10);
                return new SICKLMS.StringFunctionWrapper(next);
            }
        }
    }
}
