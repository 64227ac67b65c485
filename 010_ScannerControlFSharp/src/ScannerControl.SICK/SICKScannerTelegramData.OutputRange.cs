/*
 * Models a scanner output-range setting as one of two cases, an LMS1xx or an LMS5xx angular
 * resolution paired with a matching angle range, and turns it into an "sWN LMPoutputRange" command
 * string. Telegram builds that command from the resolution fragment and an angle fragment, which
 * AngleRange.makeTelegramFragment makes by converting each angle to signed ten-thousandths of a
 * degree on the scanner's scale. Parse runs an FParsec literal match for the "sWA LMPoutputRange"
 * reply, and Validate compares a string against that same literal. Equality and hashing check the
 * case first, then the resolution, then the angle range. Small closure classes let the curried
 * printf formatters take two string arguments in one call.
 */
using System;
using System.Collections;
using System.Diagnostics;
using FParsec;
using MathsLib;
using Microsoft.FSharp.Core;

namespace ScannerControl.SICK
{
    public static partial class SICKScannerTelegramData
    {
        public abstract partial class OutputRange : IEquatable<OutputRange>, IStructuralEquatable
        {
            /// <summary>
            /// Hashes through F#'s generic equality comparer, so this result agrees with the
            /// comparer-based GetHashCode below for the same value.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Structural equality that passes the caller's comparer down to both the resolution
            /// and the angle range. Objects of different cases are never equal, even when their
            /// fields would compare alike.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (this is OutputRange outputRange)
                    {
                        if (obj is OutputRange outputRange1)
                        {
                            // Compares case tags by mapping each side to 1 for LMS5xx and 0
                            // otherwise. An LMS1xx compared with an LMS5xx stops here with false,
                            // so the casts below only ever cast the other object to the same case
                            // as this one.
                            if ((this is OutputRange.LMS5xx_OutputRange ? 1 : 0) == (outputRange1 is OutputRange.LMS5xx_OutputRange ? 1 : 0))
                            {
                                // The resolution is checked first, and the angle range is compared
                                // only when the resolutions match.
                                if (this is OutputRange.LMS1xx_OutputRange lMS1xxOutputRange)
                                {
                                    OutputRange.LMS1xx_OutputRange lMS1xxOutputRange1 = (OutputRange.LMS1xx_OutputRange)outputRange1;
                                    if (lMS1xxOutputRange.angularResolution.Equals(lMS1xxOutputRange1.angularResolution, comp))
                                    {
                                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, lMS1xxOutputRange.angleRange, lMS1xxOutputRange1.angleRange);
                                    }
                                    return false;
                                }
                                // Reached only when this is not LMS1xx and both tags matched as
                                // LMS5xx, so both casts hold.
                                OutputRange.LMS5xx_OutputRange lMS5xxOutputRange = (OutputRange.LMS5xx_OutputRange)outputRange;
                                OutputRange.LMS5xx_OutputRange lMS5xxOutputRange1 = (OutputRange.LMS5xx_OutputRange)outputRange1;
                                if (lMS5xxOutputRange.angularResolution.Equals(lMS5xxOutputRange1.angularResolution, comp))
                                {
                                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, lMS5xxOutputRange.angleRange, lMS5xxOutputRange1.angleRange);
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return !(obj != null);
            }

            /// <summary>
            /// Combines the case seed with the hash of each field in a fixed order: angle range
            /// first, then resolution. Equal values under the same comparer give equal hashes,
            /// which Equals(object, IEqualityComparer) relies on.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    // The seed differs by case (1 for LMS5xx, 0 for LMS1xx), so the two cases hash
                    // apart even when their fields hash alike.
                    if (this is OutputRange.LMS5xx_OutputRange)
                    {
                        OutputRange.LMS5xx_OutputRange lMS5xxOutputRange = (OutputRange.LMS5xx_OutputRange)this;
                        num = 1;
                        // Each step adds the constant, the field hash, the old value shifted left
                        // by 6 and the old value shifted right by 2. With seed 1 the shifts add 64
                        // + 0 before the angle-range hash. The sums wrap on overflow under C#'s
                        // default unchecked arithmetic rather than throwing.
                        num = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, lMS5xxOutputRange.angleRange) + (num << 6) + (num >> 2);
                        num = -1640531527 + lMS5xxOutputRange.angularResolution.GetHashCode(comp) + (num << 6) + (num >> 2);
                    }
                    else
                    {
                        OutputRange.LMS1xx_OutputRange lMS1xxOutputRange = (OutputRange.LMS1xx_OutputRange)this;
                        // With seed 0 both shift terms start at zero, so the first step is just
                        // the constant plus the angle-range hash.
                        num = 0;
                        num = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, lMS1xxOutputRange.angleRange) + (num << 6) + (num >> 2);
                        num = -1640531527 + lMS1xxOutputRange.angularResolution.GetHashCode(comp) + (num << 6) + (num >> 2);
                    }
                    return num;
                }
                return 0;
            }

            /// <summary>
            /// These are the defined output ranges that can be specified for the scanner. 
            /// </summary>
            public string Telegram
            {
                get
                {
                    // Both branches use the same format, "sWN LMPoutputRange 1 %s %s". Only the
                    // way the resolution fragment is obtained differs between the cases.
                    if (this is OutputRange.LMS5xx_OutputRange)
                    {
                        OutputRange.LMS5xx_OutputRange lMS5xxOutputRange = (OutputRange.LMS5xx_OutputRange)this;
                        LMS5xxAngularResolution angularResolution = lMS5xxOutputRange.angularResolution;
                        AngleRange.LMS5xxAngleRange lMS5xxAngleRange = lMS5xxOutputRange.angleRange;
                        // The printf format is curried. The closure wrapper below lets InvokeFast
                        // apply both string arguments in one call.
                        FSharpFunc<string, FSharpFunc<string, string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("sWN LMPoutputRange 1 %s %s"));
                        // The first %s takes the LMS5xx resolution's own TelegramFragment, and the
                        // second takes the start and stop angles as signed ten-thousandths of a
                        // degree.
                        return FSharpFunc<string, string>.InvokeFast<string>(new CurriedStringClosureOne(format), angularResolution.TelegramFragment, AngleRange.makeTelegramFragment(lMS5xxAngleRange.startAngle, lMS5xxAngleRange.stopAngle));
                    }
                    OutputRange.LMS1xx_OutputRange lMS1xxOutputRange = (OutputRange.LMS1xx_OutputRange)this;
                    LMS1xxAngularResolution lMS1xxAngularResolution = lMS1xxOutputRange.angularResolution;
                    AngleRange.LMS1xxAngleRange lMS1xxAngleRange = lMS1xxOutputRange.angleRange;
                    FSharpFunc<string, FSharpFunc<string, string>> format1 = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("sWN LMPoutputRange 1 %s %s"));
                    // The LMS1xx resolution is chosen by tag alone: tag 1 gives "+5000" and any
                    // other tag gives "+2500". For example, tag 1 with angles -45° and 225° yields
                    // "sWN LMPoutputRange 1 +5000 -450000 +2250000".
                    return FSharpFunc<string, string>.InvokeFast<string>(new CurriedStringClosureTwo(format1), (lMS1xxAngularResolution.Tag == 1 ? "+5000" : "+2500"), AngleRange.makeTelegramFragment(lMS1xxAngleRange.startAngle, lMS1xxAngleRange.stopAngle));
                }
            }

            /// <summary>
            /// This function parses the response to be sure that the confirmations did not fail.
            /// </summary>
            public string Parse(string response)
            {
                // pstring matches that exact text at the start of the response. run does not
                // require the input to end there, so trailing text after the literal does not by
                // itself fail the match.
                FSharpFunc<CharStream<Unit>, Reply<string>> pstring = CharParsers.pstring<Unit>("sWA LMPoutputRange");
                return ParsecLib.Parsers.parseResult<string, Unit>(CharParsers.run<string>(pstring, response));
            }

            /// <summary>
            /// This function compares the parsed result to be sure that it is ok.
            /// </summary>
            public bool Validate(string result)
            {
                // The static string.Equals is ordinal and null-tolerant, so a null result gives
                // false instead of throwing.
                return string.Equals(result, "sWA LMPoutputRange");
            }

            /// <summary>
            /// Same case-then-resolution-then-range order as the comparer overload. It compares the
            /// angle ranges with F#'s equivalence-relation equality, under which NaN equals NaN,
            /// rather than with a caller-supplied comparer.
            /// </summary>
            public bool Equals(OutputRange obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // 1 marks LMS5xx and 0 marks any other case. These values match the case
                        // order in the CompilationMapping attributes below.
                        int num = (this is OutputRange.LMS5xx_OutputRange ? 1 : 0);
                        int num1 = (obj is OutputRange.LMS5xx_OutputRange ? 1 : 0);
                        if (num == num1)
                        {
                            if (this is OutputRange.LMS1xx_OutputRange lMS1xxOutputRange)
                            {
                                OutputRange.LMS1xx_OutputRange lMS1xxOutputRange1 = (OutputRange.LMS1xx_OutputRange)obj;
                                if (lMS1xxOutputRange.angularResolution.Equals(lMS1xxOutputRange1.angularResolution))
                                {
                                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(lMS1xxOutputRange.angleRange, lMS1xxOutputRange1.angleRange);
                                }
                                return false;
                            }
                            OutputRange.LMS5xx_OutputRange lMS5xxOutputRange = (OutputRange.LMS5xx_OutputRange)this;
                            OutputRange.LMS5xx_OutputRange lMS5xxOutputRange1 = (OutputRange.LMS5xx_OutputRange)obj;
                            if (lMS5xxOutputRange.angularResolution.Equals(lMS5xxOutputRange1.angularResolution))
                            {
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(lMS5xxOutputRange.angleRange, lMS5xxOutputRange1.angleRange);
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return !(obj != null);
            }

            /// <summary>
            /// Anything that is not an OutputRange, null included, is unequal. Otherwise it defers
            /// to the typed Equals so both overloads agree.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                if (!(obj is OutputRange outputRange))
                {
                    return false;
                }
                return Equals(outputRange);
            }

            /// <summary>
            /// The LMS1xx case, mapped as case 0. It holds an LMS1xx resolution and an LMS1xx angle
            /// range, both fixed at construction.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(OutputRange.LMS1xxOutputRangeDebugView))]
            public class LMS1xx_OutputRange : OutputRange
            {
                /// <summary>
                /// The backing fields are hidden from the debugger and read directly by the
                /// equality, hashing, Telegram and debug-view code. The public properties only
                /// expose them.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly LMS1xxAngularResolution angularResolution;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly AngleRange.LMS1xxAngleRange angleRange;

                /// <summary>
                /// The constructor is internal, so callers outside the assembly cannot create a
                /// case directly, and it stores its arguments without checking them.
                /// </summary>
                [DebuggerNonUserCode]
                internal LMS1xx_OutputRange(LMS1xxAngularResolution angularResolution, AngleRange.LMS1xxAngleRange angleRange)
                {
                    this.angularResolution = angularResolution;
                    this.angleRange = angleRange;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public LMS1xxAngularResolution AngularResolution
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return angularResolution;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                [DebuggerNonUserCode]
                public AngleRange.LMS1xxAngleRange AngleRange
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return angleRange;
                    }
                }
            }

            /// <summary>
            /// The LMS5xx case, mapped as case 1, with the same two-field shape as the LMS1xx case
            /// but LMS5xx-specific types.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(OutputRange.LMS5xxOutputRangeDebugView))]
            public class LMS5xx_OutputRange : OutputRange
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly LMS5xxAngularResolution angularResolution;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly AngleRange.LMS5xxAngleRange angleRange;

                [DebuggerNonUserCode]
                internal LMS5xx_OutputRange(LMS5xxAngularResolution angularResolution, AngleRange.LMS5xxAngleRange angleRange)
                {
                    this.angularResolution = angularResolution;
                    this.angleRange = angleRange;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public LMS5xxAngularResolution AngularResolution
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return angularResolution;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCode]
                public AngleRange.LMS5xxAngleRange AngleRange
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return angleRange;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy named by LMS1xx_OutputRange's DebuggerTypeProxy attribute. It shows
            /// the two fields as properties and keeps the wrapped object hidden.
            /// </summary>
            internal class LMS1xxOutputRangeDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal LMS1xx_OutputRange _obj;

                [DebuggerNonUserCode]
                public LMS1xxOutputRangeDebugView(LMS1xx_OutputRange obj)
                {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public LMS1xxAngularResolution AngularResolution
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.angularResolution;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                [DebuggerNonUserCode]
                public AngleRange.LMS1xxAngleRange AngleRange
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.angleRange;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy for the LMS5xx case, set up the same way as the LMS1xx one.
            /// </summary>
            internal class LMS5xxOutputRangeDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal LMS5xx_OutputRange _obj;

                [DebuggerNonUserCode]
                public LMS5xxOutputRangeDebugView(LMS5xx_OutputRange obj)
                {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public LMS5xxAngularResolution AngularResolution
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.angularResolution;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCode]
                public AngleRange.LMS5xxAngleRange AngleRange
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.angleRange;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the one-argument function left after the first string is applied, and forwards
        /// each call to it unchanged.
        /// </summary>
        [Serializable]
        internal sealed class StringClosureOne : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Wrapped;

            [DebuggerNonUserCode]
            internal StringClosureOne(FSharpFunc<string, string> wrapped)
            {
                Wrapped = wrapped;
            }

            public override string Invoke(string value)
            {
                return Wrapped.Invoke(value);
            }
        }

        [Serializable]
        internal sealed class CurriedStringClosureOne : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Wrapped;

            [DebuggerNonUserCode]
            internal CurriedStringClosureOne(FSharpFunc<string, FSharpFunc<string, string>> wrapped)
            {
                Wrapped = wrapped;
            }

            /// <summary>
            /// Applies the first string to the curried format, then wraps the remaining function so
            /// InvokeFast can pass it the second string.
            /// </summary>
            public override FSharpFunc<string, string> Invoke(string value)
            {
                FSharpFunc<string, string> fSharpFunc = Wrapped.Invoke(value);
                return new StringClosureOne(fSharpFunc);
            }
        }

        /// <summary>
        /// Counterpart of StringClosureOne, used on the LMS1xx path of Telegram.
        /// </summary>
        [Serializable]
        internal sealed class StringClosureTwo : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Wrapped;

            [DebuggerNonUserCode]
            internal StringClosureTwo(FSharpFunc<string, string> wrapped)
            {
                Wrapped = wrapped;
            }

            public override string Invoke(string value)
            {
                return Wrapped.Invoke(value);
            }
        }

        /// <summary>
        /// Curried adapter for the LMS1xx Telegram format. It works the same way as
        /// CurriedStringClosureOne but wraps the remainder in StringClosureTwo.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringClosureTwo : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Wrapped;

            [DebuggerNonUserCode]
            internal CurriedStringClosureTwo(FSharpFunc<string, FSharpFunc<string, string>> wrapped)
            {
                Wrapped = wrapped;
            }

            public override FSharpFunc<string, string> Invoke(string value)
            {
                FSharpFunc<string, string> fSharpFunc = Wrapped.Invoke(value);
                return new StringClosureTwo(fSharpFunc);
            }
        }

        /// <summary>
        /// Type that defines the start and end angle of measurement.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Module)]
        public static partial class AngleRange
        {
            /// <summary>
            /// Check that the angle is within specification and the stop is greater than the start.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
            internal static void validateAngle(Angle startAngle, Angle stopAngle, Angle minimumAngle, Angle maximumAngle)
            {
                // The checks run in order: stop above maximum, then start not below stop, then
                // start below minimum. The first failing check decides which exception is thrown.
                // Equality with either limit is allowed. For example, a range of -5 to 185 with
                // stop 190 throws the stop error, and start 10 with stop 10 throws the ordering
                // error.
                if (ToScannerDegrees(stopAngle) > ToScannerDegrees(maximumAngle))
                {
                    ArgumentOutOfRangeException argumentOutOfRangeException = new ArgumentOutOfRangeException("stop", "Stop angle cannot be greater than the maximum");
                    throw argumentOutOfRangeException;
                }
                // Uses >=, so a zero-width range with start equal to stop is rejected.
                if (ToScannerDegrees(startAngle) >= ToScannerDegrees(stopAngle))
                {
                    ArgumentOutOfRangeException argumentOutOfRangeException1 = new ArgumentOutOfRangeException("start", "Start angle must be less than stop angle");
                    throw argumentOutOfRangeException1;
                }
                if (ToScannerDegrees(startAngle) < ToScannerDegrees(minimumAngle))
                {
                    ArgumentOutOfRangeException argumentOutOfRangeException2 = new ArgumentOutOfRangeException("start", "Start angle cannot be less than the minimum");
                    throw argumentOutOfRangeException2;
                }
            }

            /// <summary>
            /// The angle in degrees on the scanner's scale, -90 to 270 (the LMS1xx spans -45 to 225, the LMS5xx -5 to 185).
            /// </summary>
            internal static double ToScannerDegrees(Angle x)
            {
                // Converts radians to degrees. Anything at or below -90 is moved up a full turn,
                // so results fall in (-90, 270]. For example, -100° becomes 260° and -90° becomes
                // 270°, while -45° and 225° are unchanged.
                double degrees = x.InRadians * 180 / System.Math.PI;
                return degrees <= -90 ? degrees + 360 : degrees;
            }

            internal static int ToTenThousandthDegrees(Angle x)
            {
                // Rounds to the nearest ten-thousandth of a degree, so 45° gives 450000 and -5°
                // gives -50000. The int cast limits the usable range, but scanner-scale values
                // stay far inside it.
                return (int)System.Math.Round(ToScannerDegrees(x) * 10000);
            }

            [CompilationArgumentCounts(new int[] { 1, 1 })]
            internal static string makeTelegramFragment(Angle startAngle, Angle stopAngle)
            {
                string str;
                // Each angle is formatted with an explicit sign: "+%i" for zero and positive
                // values, and "%i" for negative ones, which already carry the minus sign. Zero
                // therefore becomes "+0".
                int num = ToTenThousandthDegrees(startAngle);
                str = (num >= 0 ? PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("+%i")).Invoke(num) : PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("%i")).Invoke(num));
                string str1 = str;
                num = ToTenThousandthDegrees(stopAngle);
                str = (num >= 0 ? PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("+%i")).Invoke(num) : PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("%i")).Invoke(num));
                string str2 = str;
                // Joins the two signed values with a single space. For example, -5° to 185° gives
                // "-50000 +1850000".
                FSharpFunc<string, FSharpFunc<string, string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s %s"));
                return FSharpFunc<string, string>.InvokeFast<string>(new AngleRangeClosure(format), str1, str2);
            }

            /// <summary>
            /// Single-argument forwarding wrapper for the string functions in the angle-range
            /// module, with the same shape as StringClosureOne.
            /// </summary>
            [Serializable]
            internal sealed class StringClosureThree : FSharpFunc<string, string>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<string, string> Wrapped;

                [DebuggerNonUserCode]
                internal StringClosureThree(FSharpFunc<string, string> wrapped)
                {
                    Wrapped = wrapped;
                }

                public override string Invoke(string value)
                {
                    return Wrapped.Invoke(value);
                }
            }

            [Serializable]
            internal sealed partial class AngleRangeClosure : FSharpFunc<string, FSharpFunc<string, string>>
            {
                /// <summary>
                /// Holds the curried "%s %s" formatter that makeTelegramFragment applies, through
                /// InvokeFast, to the start and stop strings.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<string, FSharpFunc<string, string>> InnerFunction;

                [DebuggerNonUserCode]
                internal AngleRangeClosure(FSharpFunc<string, FSharpFunc<string, string>> innerFunction)
                {
                    InnerFunction = innerFunction;
                }
            }
        }
    }
}
