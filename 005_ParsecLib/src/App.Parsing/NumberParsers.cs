/*
 * Holds prebuilt FParsec parsers for integers of six widths and for one double, all with a unit
 * user state. For each width there are three hex parsers: a ParsecLib instance used as is, a
 * parser that returns the raw hex digit characters, and a parser that skips leading whitespace and
 * then runs a ParsecLib hex-to-number parser. The decimal variants skip leading whitespace and
 * then run the FParsec integer parser of the same width, and two parsers need a leading "#". Each
 * field is static readonly, so each combinator is built once when the type initializes and is then
 * reused.
 */
using FSharpCollections=Microsoft.FSharp.Collections;
using FParsec;

namespace App.Parsing
{
    using FSharp=Microsoft.FSharp.Core;
    internal static class NumberParsers
    {
        /// <summary>
        /// The Int32 hex parser is ParsecLib's singleton instance, taken as is with no composition
        /// here.
        /// </summary>
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<int>> Int32Literal = ParsecLib.Parsers.HexInt32Parser.Instance;
        /// <summary>
        /// "&gt;&gt;." runs the left parser and keeps only the right parser's result. The "0x"
        /// prefix is optional and case-sensitive. skipString consumes nothing when it fails, so
        /// input "0g" falls through and yields ['0']. Input "0x" followed by a non-hex character
        /// fails after the prefix has been consumed. At least one hex digit is required, and the
        /// digits come back unconverted, in input order.
        /// </summary>
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<FSharpCollections.FSharpList<char>>> HexDigitList = Primitives.op_GreaterGreaterDot(Primitives.optional(CharParsers.skipString<FSharp.Unit>("0x")), Primitives.many1(CharParsers.hex<FSharp.Unit>()));
        /// <summary>
        /// spaces accepts zero or more whitespace characters, so "  1F" and "1F" both reach the
        /// ParsecLib parser at the first hex character.
        /// </summary>
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<int>> SpacedHexInt32 = Primitives.op_GreaterGreaterDot(CharParsers.spaces<FSharp.Unit>(), ParsecLib.Parsers.pstringHex2int32);
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<uint>> UInt32Literal = ParsecLib.Parsers.HexUInt32Parser.Instance;
        /// <summary>
        /// This is the same combinator as HexDigitList, built as a separate instance. The
        /// digit-list fields for every width are identical, and none of them limits the digit count
        /// to fit its width.
        /// </summary>
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<FSharpCollections.FSharpList<char>>> HexDigitListAlt = Primitives.op_GreaterGreaterDot(Primitives.optional(CharParsers.skipString<FSharp.Unit>("0x")), Primitives.many1(CharParsers.hex<FSharp.Unit>()));
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<uint>> SpacedHexUInt32 = Primitives.op_GreaterGreaterDot(CharParsers.spaces<FSharp.Unit>(), ParsecLib.Parsers.pstringHex2uint32);
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<short>> Int16Literal = ParsecLib.Parsers.HexInt16Parser.Instance;
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<FSharpCollections.FSharpList<char>>> HexDigitListShort = Primitives.op_GreaterGreaterDot(Primitives.optional(CharParsers.skipString<FSharp.Unit>("0x")), Primitives.many1(CharParsers.hex<FSharp.Unit>()));
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<short>> SpacedHexInt16 = Primitives.op_GreaterGreaterDot(CharParsers.spaces<FSharp.Unit>(), ParsecLib.Parsers.pstringHex2int16);
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<ushort>> UInt16Literal = ParsecLib.Parsers.HexUInt16Parser.Instance;
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<FSharpCollections.FSharpList<char>>> HexDigitListUShort = Primitives.op_GreaterGreaterDot(Primitives.optional(CharParsers.skipString<FSharp.Unit>("0x")), Primitives.many1(CharParsers.hex<FSharp.Unit>()));
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<ushort>> SpacedHexUInt16 = Primitives.op_GreaterGreaterDot(CharParsers.spaces<FSharp.Unit>(), ParsecLib.Parsers.pstringHex2uint16);
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<sbyte>> SByteLiteral = ParsecLib.Parsers.HexInt8Parser.Instance;
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<FSharpCollections.FSharpList<char>>> HexDigitListSByte = Primitives.op_GreaterGreaterDot(Primitives.optional(CharParsers.skipString<FSharp.Unit>("0x")), Primitives.many1(CharParsers.hex<FSharp.Unit>()));
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<sbyte>> SpacedHexSByte = Primitives.op_GreaterGreaterDot(CharParsers.spaces<FSharp.Unit>(), ParsecLib.Parsers.pstringHex2int8);
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<byte>> ByteLiteral = ParsecLib.Parsers.HexUInt8Parser.Instance;
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<FSharpCollections.FSharpList<char>>> HexDigitListByte = Primitives.op_GreaterGreaterDot(Primitives.optional(CharParsers.skipString<FSharp.Unit>("0x")), Primitives.many1(CharParsers.hex<FSharp.Unit>()));
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<byte>> SpacedHexByte = Primitives.op_GreaterGreaterDot(CharParsers.spaces<FSharp.Unit>(), ParsecLib.Parsers.pstringHex2uint8);
        /// <summary>
        /// The decimal fields differ only in which FParsec integer parser they use. A value outside
        /// the type's range makes the parse fail with an error instead of wrapping, so "300" fails
        /// for SpacedDecimalByte.
        /// </summary>
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<int>> SpacedDecimalInt32 = Primitives.op_GreaterGreaterDot(CharParsers.spaces<FSharp.Unit>(), CharParsers.pint32<FSharp.Unit>());
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<uint>> SpacedDecimalUInt32 = Primitives.op_GreaterGreaterDot(CharParsers.spaces<FSharp.Unit>(), CharParsers.puint32<FSharp.Unit>());
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<short>> SpacedDecimalInt16 = Primitives.op_GreaterGreaterDot(CharParsers.spaces<FSharp.Unit>(), CharParsers.pint16<FSharp.Unit>());
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<ushort>> SpacedDecimalUInt16 = Primitives.op_GreaterGreaterDot(CharParsers.spaces<FSharp.Unit>(), CharParsers.puint16<FSharp.Unit>());
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<sbyte>> SpacedDecimalSByte = Primitives.op_GreaterGreaterDot(CharParsers.spaces<FSharp.Unit>(), CharParsers.pint8<FSharp.Unit>());
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<byte>> SpacedDecimalByte = Primitives.op_GreaterGreaterDot(CharParsers.spaces<FSharp.Unit>(), CharParsers.puint8<FSharp.Unit>());
        /// <summary>
        /// The "#" must come first, with no whitespace before it or after it, so "#42" gives 42 but
        /// "# 42" fails.
        /// </summary>
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<int>> HashPrefixedInt32 = Primitives.op_GreaterGreaterDot(CharParsers.skipString<FSharp.Unit>("#"), CharParsers.pint32<FSharp.Unit>());
        /// <summary>
        /// pfloat accepts forms such as "#1.5" or "#2e3", which gives 2000.0, and it returns a
        /// double even for "#7".
        /// </summary>
        internal static readonly FSharp.FSharpFunc<CharStream<FSharp.Unit>,Reply<double>> HashPrefixedDouble = Primitives.op_GreaterGreaterDot(CharParsers.skipString<FSharp.Unit>("#"), CharParsers.pfloat<FSharp.Unit>());
    }
}
