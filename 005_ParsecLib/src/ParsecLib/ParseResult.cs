// Parsers.parseResult: the result of a parser run, or FailedToParse.
namespace ParsecLib
{
  using FParsec;

  public static partial class Parsers
  {
    /// <summary>The value of a successful parse, raising FailedToParse with the parser's message otherwise</summary>
    /// <param name="result">result of running a parser</param>
    public static T parseResult<T, U>(CharParsers.ParserResult<T, U> result)
    {
      if (result is CharParsers.ParserResult<T, U>.Failure)
      {
        throw new Parsers.FailedToParse(((CharParsers.ParserResult<T, U>.Failure) result).Item1);
      }
      return ((CharParsers.ParserResult<T, U>.Success) result).Item1;
    }
  }
}
