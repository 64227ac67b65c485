using FParsec;
using static FParsec.CharParsers;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using ParsecLib;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part005
{
    public class ParsecTests
    {
        static T Parse<T>(FSharpFunc<CharStream<Unit>, Reply<T>> parser, string text)
        {
            var success = Assert.IsType<ParserResult<T, Unit>.Success>(CharParsers.run(parser, text));
            return success.Item1;
        }

        [Fact]
        public void HexDecimalAndHashNumbers()
        {
            Assert.Equal(31, Parse(Parsers.pstringHex2int32, "1F"));
            Assert.Equal(-1, Parse(Parsers.pstringHex2int32, "FFFFFFFF"));
            Assert.Equal(4294967295u, Parse(Parsers.pwsstringHex2uint32, " FFFFFFFF"));
            Assert.Equal(65535, Parse(Parsers.pwsstringHex2uint16, " FFFF"));
            Assert.Equal(31, Parse(Parsers.pstringHex2int32, "0x1F"));
            Assert.Equal(-12, Parse(Parsers.pwsint32, "  -12"));
            Assert.Equal(7, Parse(Parsers.phashInt32, "#7"));
            Assert.Equal(1.5, Parse(Parsers.phashFloat, "#1.5"));
        }

        [Theory]
        [InlineData(" FFFF", -1)]
        [InlineData(" 8000", short.MinValue)]
        [InlineData(" 7FFF", short.MaxValue)]
        public void SignedShortHexIsTwosComplement(string text, short expected)
        {
            Assert.Equal(expected, Parse(Parsers.pwsstringHex2int16, text));
        }

        [Fact]
        public void SignedByteHexIsTwosComplement()
        {
            Assert.Equal((sbyte)-2, Parse(Parsers.pwsstringHex2int8, " FE"));
        }

        [Fact]
        public void MalformedInputFails()
        {
            Assert.IsType<ParserResult<int, Unit>.Failure>(CharParsers.run(Parsers.pstringHex2int32, "ZZ"));
            Assert.IsType<ParserResult<int, Unit>.Failure>(CharParsers.run(Parsers.phashInt32, "7"));
            var chars = CharParsers.run(Primitives.many1(CharParsers.digit<Unit>()), "x");
            Assert.Throws<Parsers.FailedToParse>(() => Parsers.resultChars2String(chars));
            Assert.Equal("42", Parsers.resultChars2String(CharParsers.run(Primitives.many1(CharParsers.digit<Unit>()), "42")));
            Assert.True(Parsers.resultBinary2Bool(1));
            Assert.Throws<Parsers.FormatIncorrect>(() => Parsers.resultBinary2Bool(2));
        }
    }
}
