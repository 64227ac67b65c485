using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using FParsec;
using ParsecLib;

namespace ScannerControl.SICK {
    /// <summary>
    /// A module containing code to control a SICK scanner.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class SICK {
        internal static FSharpList<char> ReadUntilEtx(StreamReader _reader, int _chr, FSharpList<char> _charList) {
            while (_chr != 3 && _chr != -1) {
                var _chr1 = _reader.Read();
                _charList = FSharpList<char>.Cons((char)_chr, _charList);
                _chr      = _chr1;
            }
            return _charList;
        }
        internal static string ReadTelegram(StreamReader _reader, int _chr) {
            while (_chr != 2 && _chr != -1) {
                _chr = _reader.Read();
            }
            var _it_list = ListModule.Reverse<char>(SICK.ReadUntilEtx(_reader, _reader.Read(), FSharpList<char>.Empty));
            return string.Join<char>("",_it_list);
        }
        /// <summary>
        /// This exception is thrown when the scanner sends back an error at
        /// the end of configuration telegram.
        /// </summary>
        [Serializable, CompilationMapping(SourceConstructFlags.Exception)]
        public class ParamterSetFailedException : Exception, IStructuralEquatable {
            internal String fv;
            /// <summary>
            /// Create an instance of the ParamterSetFailedException class.
            /// </summary>
            public ParamterSetFailedException(String data0) : this() {
                fv = data0;
            }
            /// <summary>
            /// Create an instance of the ParamterSetFailedException class.
            /// </summary>
            public ParamterSetFailedException() : base() {}
            /// <summary>
            /// Create an instance of the ParamterSetFailedException class.
            /// </summary>
            protected ParamterSetFailedException(SerializationInfo info, StreamingContext context) : base(info, context) {}
            /// <summary>
            /// Get the Data0 value.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public String Data0 {
                get {
                    return this.fv;
                }
            }
            /// <summary>
            /// Get the hashcode for the ParamterSetFailedException instance with
            /// the given comparer instance.
            /// </summary>
            public Int32 GetHashCode(IEqualityComparer comp) {
                if (((Object)this)!=null) {
                    var num = 0;
                    num = -1640531527+(((Object)this.Data0)==null?0:this.Data0.GetHashCode())+((num)<<6)+((num)>>2);
                    return num;
                }
                return 0;
            }
            /// <summary>
            /// Get the hashcode for the ParamterSetFailedException instance.
            /// </summary>
            public override Int32 GetHashCode() {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Get the structural equality of the ParamterSetFailedException
            /// instance with the given parameters.
            /// </summary>
            public Boolean Equals(Object obj, IEqualityComparer comp) {
                Object y;
                return ((Object)this) == (obj) || (y = obj as Exception)!=null && (LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<ParamterSetFailedException>(y)) && string.Equals(((ParamterSetFailedException)this).Data0, ((ParamterSetFailedException)y).Data0);
            }
            /// <summary>
            /// Get the structural equality of the ParamterSetFailedException
            /// instance.
            /// </summary>
            public Boolean Equals(Exception obj) {
                return !(((Object)this) != (Object)obj) || (((Object)this) != null && ((Object)obj) != null && (LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<ParamterSetFailedException>((Object)obj)) && string.Equals(((ParamterSetFailedException)this).Data0, ((ParamterSetFailedException)(Object)obj).Data0));
            }
            /// <summary>
            /// Get the structural equality of the ParamterSetFailedException
            /// instance.
            /// </summary>
            public override Boolean Equals(Object obj) {
                Exception y;
                return (y = obj as Exception) != null && this.Equals(y);
            }
        }
        /// <summary>
        /// The class to control the SICK scanners.
        /// </summary>
        [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class SICKScanner : IDisposable {
            internal ScannerType scannerType;
            internal int portNumber;
            internal string ipAddress;
            internal TcpClient client;
            [NonSerialized]
            private StreamReader _telegramReader;
            [NonSerialized]
            private NetworkStream _telegramStream;
            /// <summary>
            /// Execute a telegram command on a SICK scanner and get the response
            /// whether succeed or fail.
            /// </summary>
            public string RunTelegram(string telegram) {
                PrintfModule.PrintFormatLineToTextWriter<FSharpFunc<string, Unit>>(Console.Out, (PrintfFormat<FSharpFunc<string, Unit>, TextWriter, Unit, Unit, string>)new PrintfFormat<FSharpFunc<string, Unit>, TextWriter, Unit, Unit, string>("%s")).Invoke(telegram);
                var _it_stream1 = client.GetStream();
                var _writer     = new StreamWriter(_it_stream1);
                var _it_stream2 = client.GetStream();
                if (_telegramReader == null || !ReferenceEquals(_telegramStream, _it_stream2)) {
                    _telegramReader = new StreamReader(_it_stream2);
                    _telegramStream = _it_stream2;
                }
                var _reader     = _telegramReader;
                _writer.Write(FSharpFunc<char, string>.InvokeFast<char, string>(PrintfModule.PrintFormatToStringThen<FSharpFunc<char, FSharpFunc<string, FSharpFunc<char, string>>>>((PrintfFormat<FSharpFunc<char, FSharpFunc<string, FSharpFunc<char, string>>>, Unit, string, string, Tuple<char, string, char>>) new PrintfFormat<FSharpFunc<char, FSharpFunc<string, FSharpFunc<char, string>>>, Unit, string, string, Tuple<char, string, char>>("%c%s%c")), (char)2, telegram, (char)3));
                _writer.Flush();
                var _match = SICK.ReadTelegram(_reader, _reader.Read());
                var _match1 = CharParsers.run<int>(Primitives.op_GreaterGreaterDot(CharParsers.pstring<Unit>("sFA "), Parsers.pstringHex2int32), _match);
                if (_match1.IsFailure) {
                    return _match;
                }
                var _match_it = (CharParsers.ParserResult<int, Unit>.Success)_match1;
                var arg10  = _match_it.Item1;
                throw new SickScannerException(FSharpFunc<int, string>.InvokeFast<string>(PrintfModule.PrintFormatToStringThen<FSharpFunc<int, FSharpFunc<string, string>>>((PrintfFormat<FSharpFunc<int, FSharpFunc<string, string>>,Unit,string,string,Tuple<int, string>>) new PrintfFormat<FSharpFunc<int, FSharpFunc<string, string>>,Unit,string,string,Tuple<int, string>>("sFA %u %s")),arg10,SICKScannerTelegramData.sickScannerErrorMap[arg10]));
            }
            /// <summary>
            /// Login into a scanner so that it is allowed to be configured.
            /// </summary>
            public bool Login(SICKScannerTelegramData.ClientType client) {
                SICKScanner that = this;
                var _mode     = client.Tag == 1 ? "03" : client.Tag == 2 ? "04" : "02";
                var _password = client.Tag == 1 ? "F4724744" : client.Tag == 2 ? "81BE23AA" : "B21ACE26";
                var _res = that.RunTelegram(string.Concat("sMN SetAccessMode ", _mode, " ", _password));
                return Parsers.resultBinary2Bool(Parsers.parseResult(CharParsers.run<int>(Primitives.op_GreaterGreaterDot(CharParsers.pstring<Unit>("sAN SetAccessMode "), CharParsers.pint32<Unit>()), _res)));
            }
            /// <summary>
            /// From the message layer section of the manual, chapter 2.2.1.
            /// </summary>
            public bool SetAngularFrequencyAndAngularResolution(SICKScannerTelegramData.AngularFrequencyAndAngularResolution data) {
                var that = this;
                return data.Validate<int, int>(data.Parse(that.RunTelegram(data.Telegram)));
            }
            /// <summary>
            /// From the message layer section of the manual, chapter 2.2.3.
            /// </summary>
            public bool ScanDataConfig(SICKScannerTelegramData.ScanDataCfg data) {
                var that = this;
                return string.Equals(data.Parse(that.RunTelegram(data.Telegram)), "sWA LMDscandatacfg");
            }
            /// <summary>
            /// From the message layer section of the manual, chapter 2.2.6.
            /// </summary>
            public bool OutputRange(SICKScannerTelegramData.OutputRange data) {
                var that = this;
                return string.Equals(data.Parse(that.RunTelegram(data.Telegram)), "sWA LMPoutputRange");
            }
        }
    }
}
