/*
 * Exposes FParsec parsers over a character stream with Unit user state as static properties, plus
 * helpers that turn parser results into plain values. Most properties hand back a parser held by
 * NumberParsers. The internal digit-list properties feed the nested Hex*Parser classes, which read
 * a list of characters, make sure the text starts with "0x", convert it with the F# runtime's
 * integer parsing and then narrow it to the target width. The helpers report bad input by throwing
 * FailedToParse or FormatIncorrect, while the Hex*Parser classes forward a failing digit reply
 * unchanged. Both exception types carry their text in Data0 and compare by that text alone.
 */
namespace ParsecLib
{
  using System;
  using System.Collections;
  using System.Linq;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using Operators = Microsoft.FSharp.Core.Operators;
  using ParsecLib;
  using App.Parsing;
  using FParsec;
  using static FParsec.CharParsers;

  /// <summary>
  /// C# like parser combinators
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class Parsers
  {
    /// <summary>
    /// Converts a binary digit into a boolean, returning true if it is 1 and false if it is 0. Otherwise raises FormatIncorrect
    /// </summary>
    /// <param name="b">a binary digit, 0 or 1</param>
    /// <returns>boolean value of the binary</returns>
    public static bool resultBinary2Bool(int b)
    {
      // Only 0 and 1 map to a value: 0 gives false and 1 gives true. Any other int, such as 2 or
      // -1, throws FormatIncorrect with the fixed message below.
      switch (b)
      {
        case 0:
          return false;
        case 1:
          return true;
        default:
          throw new Parsers.FormatIncorrect("Failed to convert a binary to boolan beacsue bianry value was not 0 or 1");
      }
    }

    /// <summary>Create a string out of a parser result of characters, raising FailedToParse if parsing failed</summary>
    /// <param name="cs">parser result of the characters to be concatenated</param>
    public static string resultChars2String<u>(
      ParserResult<FSharpList<char>, u> cs)
    {
      // A Failure stops here. Its first item, FParsec's formatted error message, becomes the
      // FailedToParse text, so callers never receive a partial string.
      if (cs is ParserResult<FSharpList<char>, u>.Failure)
      {
        string data1 = ((ParserResult<FSharpList<char>, u>.Failure) cs).Item1;
        throw new Parsers.FailedToParse(data1);
      }
      // Any result that is not a Failure is cast to Success. A null cs also reaches this cast and
      // then fails with a NullReferenceException when Item1 is read.
      ParserResult<FSharpList<char>, u>.Success success = (ParserResult<FSharpList<char>, u>.Success) cs;
      // Item1 is the parsed character list, copied to an array and joined, so ['4';'2'] gives
      // "42".
      return new string(success.Item1.ToArray());
    }

    /// <summary>
    /// Each getter returns the parser stored in NumberParsers without wrapping it, so its parsing
    /// behaviour comes entirely from there and runs only when the caller invokes it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<int>> pstringHex2int32
    {
      get
      {
        return NumberParsers.Int32Literal;
      }
    }

    /// <summary>
    /// HexInt32Parser.Invoke runs this first, and the character list it yields becomes the text
    /// handed to ParseInt32.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<char>>> HexInt32Digits
    {
      get
      {
        return NumberParsers.HexDigitList;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<int>> pwsstringHex2int32
    {
      get
      {
        return NumberParsers.SpacedHexInt32;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<uint>> pstringHex2uint32
    {
      get
      {
        return NumberParsers.UInt32Literal;
      }
    }

    /// <summary>
    /// HexUInt32Parser.Invoke runs this, and its characters feed ParseUInt32.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<char>>> HexUInt32Digits
    {
      get
      {
        return NumberParsers.HexDigitListAlt;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<uint>> pwsstringHex2uint32
    {
      get
      {
        return NumberParsers.SpacedHexUInt32;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<short>> pstringHex2int16
    {
      get
      {
        return NumberParsers.Int16Literal;
      }
    }

    /// <summary>
    /// HexInt16Parser.Invoke runs this before parsing and narrowing to short.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<char>>> HexInt16Digits
    {
      get
      {
        return NumberParsers.HexDigitListShort;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<short>> pwsstringHex2int16
    {
      get
      {
        return NumberParsers.SpacedHexInt16;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<ushort>> pstringHex2uint16
    {
      get
      {
        return NumberParsers.UInt16Literal;
      }
    }

    /// <summary>
    /// HexUInt16Parser.Invoke runs this before parsing and narrowing to ushort.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<char>>> HexUInt16Digits
    {
      get
      {
        return NumberParsers.HexDigitListUShort;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<ushort>> pwsstringHex2uint16
    {
      get
      {
        return NumberParsers.SpacedHexUInt16;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<sbyte>> pstringHex2int8
    {
      get
      {
        return NumberParsers.SByteLiteral;
      }
    }

    /// <summary>
    /// HexInt8Parser.Invoke runs this before parsing and narrowing to sbyte.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<char>>> HexInt8Digits
    {
      get
      {
        return NumberParsers.HexDigitListSByte;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<sbyte>> pwsstringHex2int8
    {
      get
      {
        return NumberParsers.SpacedHexSByte;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<byte>> pstringHex2uint8
    {
      get
      {
        return NumberParsers.ByteLiteral;
      }
    }

    /// <summary>
    /// HexUInt8Parser.Invoke runs this before parsing and narrowing to byte.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<char>>> HexUInt8Digits
    {
      get
      {
        return NumberParsers.HexDigitListByte;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<byte>> pwsstringHex2uint8
    {
      get
      {
        return NumberParsers.SpacedHexByte;
      }
    }

    /// <summary>
    /// The remaining pws* and phash* properties follow the same forwarding pattern, each returning
    /// one NumberParsers value typed for its result.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<int>> pwsint32
    {
      get
      {
        return NumberParsers.SpacedDecimalInt32;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<uint>> pwsuint32
    {
      get
      {
        return NumberParsers.SpacedDecimalUInt32;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<short>> pwsint16
    {
      get
      {
        return NumberParsers.SpacedDecimalInt16;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<ushort>> pwsuint16
    {
      get
      {
        return NumberParsers.SpacedDecimalUInt16;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<sbyte>> pwsint8
    {
      get
      {
        return NumberParsers.SpacedDecimalSByte;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<byte>> pwsuint
    {
      get
      {
        return NumberParsers.SpacedDecimalByte;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<int>> phashInt32
    {
      get
      {
        return NumberParsers.HashPrefixedInt32;
      }
    }

    /// <summary>
    /// This is the only property here whose parser yields a double.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<double>> phashFloat
    {
      get
      {
        return NumberParsers.HashPrefixedDouble;
      }
    }

    /// <summary>
    /// An exception carrying the error text from a failed parse, as thrown by resultChars2String.
    /// Equality and hashing use only that text, so two instances with the same Data0 compare equal
    /// regardless of their stack traces.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Exception)]
    public class FailedToParse : Exception, 
            IStructuralEquatable
    {
      /// <summary>
      /// Holds the constructor's text. Data0 is the only way to read it, because no base
      /// constructor receives the text and Exception.Message keeps its default.
      /// </summary>
      internal string parsedText;

      public FailedToParse(string data0)
      {
        this.parsedText = data0;
      }

      /// <summary>
      /// Leaves parsedText null, so Data0 is null and the hash is the constant seed alone.
      /// </summary>
      public FailedToParse()
      {
      }

      /// <summary>
      /// Rebuilds only the base Exception state from info. parsedText is not read back, so Data0 is
      /// null on an instance made this way.
      /// </summary>
      protected FailedToParse(
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
      {
      }

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public string Data0
      {
        get
        {
          return this.parsedText;
        }
      }

      /// <summary>
      /// num1 is 0, so the shift terms add nothing. The result is the seed -1640531527 plus Data0's
      /// string hash, with 0 used when Data0 is null, so a null Data0 hashes to -1640531527. The
      /// sum wraps under unchecked arithmetic, and comp is not consulted.
      /// </summary>
      public virtual int GetHashCode(IEqualityComparer comp)
      {
        if (this == null) return 0;
        int num1 = 0;
        int num2 = -1640531527;
        int hashCode;
        if (this.Data0 == null)
          hashCode = 0;
        else
          hashCode = this.Data0.GetHashCode();
        return num2 + (hashCode + ((num1 << 6) + (num1 >> 2)));
      }

      /// <summary>
      /// Both overloads give the same hash, because the overload above ignores the comparer it is
      /// given.
      /// </summary>
      public override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Returns true only when obj is a FailedToParse whose Data0 matches this one by ordinal
      /// string comparison. A null Data0 on both sides counts as equal, and comp is not used.
      /// </summary>
      public virtual bool Equals(
        object obj,
        IEqualityComparer comp)
      {
        if (this == null) return obj == null;
        if (!(obj is Exception))
          return false;
        Exception exception = obj as Exception;
        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Parsers.FailedToParse>(exception))
          return false;
        return string.Equals(this.Data0, ((Parsers.FailedToParse) exception).Data0);
      }

      /// <summary>
      /// Applies the same test to an Exception argument: null or any other exception type gives
      /// false.
      /// </summary>
      public bool Equals(Exception obj)
      {
        if (this == null) return (object) obj == null;
        if ((object) obj == null) return false;
        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Parsers.FailedToParse>(obj))
          return false;
        return string.Equals(this.Data0, ((Parsers.FailedToParse) obj).Data0);
      }

      /// <summary>
      /// Routes any Exception to the overload above and returns false for other objects, including
      /// null. This keeps Equals consistent with GetHashCode, since both depend only on Data0.
      /// </summary>
      public override bool Equals(object obj)
      {
        Parsers.FailedToParse failedToParse1 = this;
        Exception exception = obj as Exception;
        if (exception != null)
          return failedToParse1.Equals(exception);
        return false;
      }
    }

    /// <summary>Exception for wrong format</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Exception)]
    public class FormatIncorrect : Exception, 
            IStructuralEquatable
    {
      /// <summary>
      /// Works like FailedToParse: resultBinary2Bool and other callers put their text here, and it
      /// is read through Data0 because the base Message never receives it.
      /// </summary>
      internal string formatText;

      public FormatIncorrect(string data0)
      {
        this.formatText = data0;
      }

      public FormatIncorrect()
      {
      }

      /// <summary>
      /// As in FailedToParse, deserialization restores only the base state and leaves formatText
      /// null.
      /// </summary>
      protected FormatIncorrect(
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
      {
      }

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public string Data0
      {
        get
        {
          return this.formatText;
        }
      }

      /// <summary>
      /// Computes the same hash as FailedToParse. A FailedToParse and a FormatIncorrect with the
      /// same text therefore hash alike but never compare equal, because the type test in Equals
      /// fails.
      /// </summary>
      public virtual int GetHashCode(IEqualityComparer comp)
      {
        if (this == null) return 0;
        int num1 = 0;
        int num2 = -1640531527;
        int hashCode;
        if (this.Data0 == null)
          hashCode = 0;
        else
          hashCode = this.Data0.GetHashCode();
        return num2 + (hashCode + ((num1 << 6) + (num1 >> 2)));
      }

      public override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public virtual bool Equals(
        object obj,
        IEqualityComparer comp)
      {
        if (this == null) return obj == null;
        if (!(obj is Exception))
          return false;
        Exception exception = obj as Exception;
        // This type test stops a FailedToParse, or any other exception with matching text, from
        // counting as equal.
        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Parsers.FormatIncorrect>(exception))
          return false;
        return string.Equals(this.Data0, ((Parsers.FormatIncorrect) exception).Data0);
      }

      public bool Equals(Exception obj)
      {
        if (this == null) return (object) obj == null;
        if ((object) obj == null) return false;
        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Parsers.FormatIncorrect>(obj))
          return false;
        return string.Equals(this.Data0, ((Parsers.FormatIncorrect) obj).Data0);
      }

      public override bool Equals(object obj)
      {
        Parsers.FormatIncorrect failedToParse1 = this;
        Exception exception = obj as Exception;
        if (exception != null)
          return failedToParse1.Equals(exception);
        return false;
      }
    }

    /// <summary>
    /// A parser object that runs HexInt32Digits and then reads the collected characters as a
    /// hexadecimal int. It keeps no fields, so the single Instance below serves every caller.
    /// </summary>
    [Serializable]
    internal sealed class HexInt32Parser : FSharpFunc<CharStream<Unit>, Reply<int>>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal HexInt32Parser()
      {
      }

      public override Reply<int> Invoke(CharStream<Unit> stream)
      {
        Reply<FSharpList<char>> reply = Parsers.HexInt32Digits.Invoke(stream);
        // A non-Ok reply is forwarded with its status and error messages. A failed digit run
        // therefore fails this parser the same way, and no conversion is attempted.
        if (reply.Status != ReplyStatus.Ok)
          return new Reply<int>(reply.Status, reply.Error);
        string str1 = new string(reply.Result.ToArray());
        string str2;
        // run only checks whether the text begins with "0x". If it does not, the prefix is added,
        // so "1A" becomes "0x1A" while "0x1A" is kept as is. The prefix makes ParseInt32 read
        // hexadecimal: "0x10" gives 16, whereas a bare "10" would read as ten.
        if (run<string>(pstring<Unit>("0x"), str1) is ParserResult<string, Unit>.Failure)
          str2 = "0x" + str1;
        else
          str2 = str1;
        // An exception from ParseInt32 is not caught here, so it leaves Invoke as an exception
        // rather than as an error Reply.
        return new Reply<int>(LanguagePrimitives.ParseInt32(str2));
      }

      internal static readonly Parsers.HexInt32Parser Instance = new Parsers.HexInt32Parser();
    }

    /// <summary>
    /// Mirrors HexInt32Parser but runs HexUInt32Digits and produces a uint.
    /// </summary>
    [Serializable]
    internal sealed class HexUInt32Parser : FSharpFunc<CharStream<Unit>, Reply<uint>>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal HexUInt32Parser()
      {
      }

      public override Reply<uint> Invoke(CharStream<Unit> stream)
      {
        Reply<FSharpList<char>> reply = Parsers.HexUInt32Digits.Invoke(stream);
        if (reply.Status != ReplyStatus.Ok)
          return new Reply<uint>(reply.Status, reply.Error);
        string str1 = new string(reply.Result.ToArray());
        string str2;
        if (run<string>(pstring<Unit>("0x"), str1) is ParserResult<string, Unit>.Failure)
          str2 = "0x" + str1;
        else
          str2 = str1;
        // ParseUInt32 reads the prefixed text as unsigned, so "0xFF" gives 255.
        return new Reply<uint>(LanguagePrimitives.ParseUInt32(str2));
      }

      internal static readonly Parsers.HexUInt32Parser Instance = new Parsers.HexUInt32Parser();
    }

    /// <summary>
    /// Mirrors HexInt32Parser but runs HexInt16Digits and narrows the parsed int to short.
    /// </summary>
    [Serializable]
    internal sealed class HexInt16Parser : FSharpFunc<CharStream<Unit>, Reply<short>>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal HexInt16Parser()
      {
      }

      public override Reply<short> Invoke(CharStream<Unit> stream)
      {
        Reply<FSharpList<char>> reply = Parsers.HexInt16Digits.Invoke(stream);
        if (reply.Status != ReplyStatus.Ok)
          return new Reply<short>(reply.Status, reply.Error);
        string str1 = new string(reply.Result.ToArray());
        string str2;
        if (run<string>(pstring<Unit>("0x"), str1) is ParserResult<string, Unit>.Failure)
          str2 = "0x" + str1;
        else
          str2 = str1;
        // The narrowing is unchecked and keeps the low 16 bits. "0xFFFF" parses to 65535 and
        // becomes -1, and "0x12345" becomes 0x2345.
        return new Reply<short>(unchecked ((short) LanguagePrimitives.ParseInt32(str2)));
      }

      internal static readonly Parsers.HexInt16Parser Instance = new Parsers.HexInt16Parser();
    }

    /// <summary>
    /// Mirrors HexUInt32Parser but runs HexUInt16Digits and narrows the result to ushort.
    /// </summary>
    [Serializable]
    internal sealed class HexUInt16Parser : FSharpFunc<CharStream<Unit>, Reply<ushort>>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal HexUInt16Parser()
      {
      }

      public override Reply<ushort> Invoke(CharStream<Unit> stream)
      {
        Reply<FSharpList<char>> reply = Parsers.HexUInt16Digits.Invoke(stream);
        if (reply.Status != ReplyStatus.Ok)
          return new Reply<ushort>(reply.Status, reply.Error);
        string str1 = new string(reply.Result.ToArray());
        string str2;
        if (run<string>(pstring<Unit>("0x"), str1) is ParserResult<string, Unit>.Failure)
          str2 = "0x" + str1;
        else
          str2 = str1;
        // The narrowing is checked: a value above 65535, such as "0x10000", throws
        // OverflowException instead of wrapping as the signed 16-bit parser does.
        return new Reply<ushort>(checked ((ushort) LanguagePrimitives.ParseUInt32(str2)));
      }

      internal static readonly Parsers.HexUInt16Parser Instance = new Parsers.HexUInt16Parser();
    }

    /// <summary>
    /// Mirrors HexInt16Parser at 8 bits, using HexInt8Digits.
    /// </summary>
    [Serializable]
    internal sealed class HexInt8Parser : FSharpFunc<CharStream<Unit>, Reply<sbyte>>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal HexInt8Parser()
      {
      }

      public override Reply<sbyte> Invoke(CharStream<Unit> stream)
      {
        Reply<FSharpList<char>> reply = Parsers.HexInt8Digits.Invoke(stream);
        if (reply.Status != ReplyStatus.Ok)
          return new Reply<sbyte>(reply.Status, reply.Error);
        string str1 = new string(reply.Result.ToArray());
        string str2;
        if (run<string>(pstring<Unit>("0x"), str1) is ParserResult<string, Unit>.Failure)
          str2 = "0x" + str1;
        else
          str2 = str1;
        // Unchecked narrowing keeps the low 8 bits. "0x80" parses to 128 and becomes -128, and
        // "0x1FF" becomes -1.
        return new Reply<sbyte>(unchecked ((sbyte) LanguagePrimitives.ParseInt32(str2)));
      }

      internal static readonly Parsers.HexInt8Parser Instance = new Parsers.HexInt8Parser();
    }

    /// <summary>
    /// Mirrors HexUInt16Parser at 8 bits, using HexUInt8Digits.
    /// </summary>
    [Serializable]
    internal sealed class HexUInt8Parser : FSharpFunc<CharStream<Unit>, Reply<byte>>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal HexUInt8Parser()
      {
      }

      public override Reply<byte> Invoke(CharStream<Unit> stream)
      {
        Reply<FSharpList<char>> reply = Parsers.HexUInt8Digits.Invoke(stream);
        if (reply.Status != ReplyStatus.Ok)
          return new Reply<byte>(reply.Status, reply.Error);
        string str1 = new string(reply.Result.ToArray());
        string str2;
        if (run<string>(pstring<Unit>("0x"), str1) is ParserResult<string, Unit>.Failure)
          str2 = "0x" + str1;
        else
          str2 = str1;
        // Checked narrowing: "0xFF" gives 255, while "0x100" (256) throws OverflowException.
        return new Reply<byte>(checked ((byte) LanguagePrimitives.ParseUInt32(str2)));
      }

      internal static readonly Parsers.HexUInt8Parser Instance = new Parsers.HexUInt8Parser();
    }
  }
}
