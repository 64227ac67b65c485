/*
 * Wraps curried F# string functions of one to ten arguments, so that each argument applied yields
 * another wrapper object rather than the bare inner closure. Each wrapper keeps the function in
 * WrappedFunction. Its Invoke applies one string and wraps the returned function in the wrapper
 * one level down, so CurriedClosure10 leads through CurriedClosure9 and on to CurriedClosure1,
 * whose Invoke returns the final string. The wrappers hold no state besides WrappedFunction and
 * never alter arguments or results. OutputRange is an F# union with an LMS1xx case and an LMS5xx
 * case, each pairing an angular resolution with an angle range.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;


namespace ScannerControl.SICK
{
  public static partial class SICKScannerTelegramData
  {
    /// <summary>
    /// Has the same ten-argument shape as CurriedClosure10. Its first application goes straight to
    /// the wrapped function, but the nine-argument remainder is handed to CurriedClosure8Result
    /// rather than to CurriedClosure9, so later applications follow that type's Invoke.
    /// </summary>
    [Serializable]
    internal sealed class CurriedClosure9Head : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>>
    {
      /// <summary>
      /// The field is public and writable, so replacing it changes what every later Invoke applies.
      /// If it is null, Invoke throws NullReferenceException on its first call.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>> WrappedFunction;

      [DebuggerNonUserCode]
      internal CurriedClosure9Head(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>> wrappedFunction)
      {
        this.WrappedFunction = wrappedFunction;
      }

      /// <summary>
      /// The argument is applied at once, not stored. For example, Invoke("a") calls
      /// WrappedFunction.Invoke("a") immediately and wraps whatever function comes back.
      /// </summary>
      public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>> Invoke(string arg10)
      {
        FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>> obj = this.WrappedFunction.Invoke(arg10);
        return new SICKScannerTelegramData.CurriedClosure8Result(obj);
      }
    }

    /// <summary>
    /// Bottom of every chain: it adds no further wrapper, and its Invoke returns the string
    /// produced once the last argument is supplied.
    /// </summary>
    [Serializable]
    internal sealed class CurriedClosure1 : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> WrappedFunction;

      [DebuggerNonUserCode]
      internal CurriedClosure1(FSharpFunc<string, string> wrappedFunction)
      {
        this.WrappedFunction = wrappedFunction;
      }

      /// <summary>
      /// The wrapped function's string is returned unchanged, so a null or empty result passes
      /// straight through to the caller.
      /// </summary>
      public override string Invoke(string arg100)
      {
        return this.WrappedFunction.Invoke(arg100);
      }
    }

    /// <summary>
    /// Trace for a two-argument f: Invoke("x") wraps f("x") in CurriedClosure1, and applying "y" to
    /// that returns f("x")("y") as a plain string.
    /// </summary>
    [Serializable]
    internal sealed class CurriedClosure2 : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> WrappedFunction;

      [DebuggerNonUserCode]
      internal CurriedClosure2(FSharpFunc<string, FSharpFunc<string, string>> wrappedFunction)
      {
        this.WrappedFunction = wrappedFunction;
      }

      /// <summary>
      /// Each call allocates a new CurriedClosure1 and changes nothing in this instance. Applying
      /// the same instance to two different strings therefore gives two independent partial
      /// applications.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string arg90)
      {
        FSharpFunc<string, string> obj = this.WrappedFunction.Invoke(arg90);
        return new SICKScannerTelegramData.CurriedClosure1(obj);
      }
    }

    /// <summary>
    /// Each level mirrors the one below it: the Invoke return type drops one FSharpFunc layer,
    /// which is exactly the constructor type of the next wrapper down. Changing one level's
    /// signature means changing its neighbour too.
    /// </summary>
    [Serializable]
    internal sealed class CurriedClosure3 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> WrappedFunction;

      [DebuggerNonUserCode]
      internal CurriedClosure3(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> wrappedFunction)
      {
        this.WrappedFunction = wrappedFunction;
      }

      public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string arg80)
      {
        FSharpFunc<string, FSharpFunc<string, string>> obj = this.WrappedFunction.Invoke(arg80);
        // Three applications in a row, for example "a", "b" and "c", pass through CurriedClosure2
        // and CurriedClosure1 and end in WrappedFunction("a")("b")("c").
        return new SICKScannerTelegramData.CurriedClosure2(obj);
      }
    }

    /// <summary>
    /// Four-argument level: one string consumed here, three left for the CurriedClosure3 it
    /// returns.
    /// </summary>
    [Serializable]
    internal sealed class CurriedClosure4 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> WrappedFunction;

      [DebuggerNonUserCode]
      internal CurriedClosure4(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> wrappedFunction)
      {
        this.WrappedFunction = wrappedFunction;
      }

      public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Invoke(string arg70)
      {
        FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> obj = this.WrappedFunction.Invoke(arg70);
        return new SICKScannerTelegramData.CurriedClosure3(obj);
      }
    }

    /// <summary>
    /// Five-argument level: its Invoke consumes one string and leaves four for CurriedClosure4.
    /// </summary>
    [Serializable]
    internal sealed class CurriedClosure5 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> WrappedFunction;

      [DebuggerNonUserCode]
      internal CurriedClosure5(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> wrappedFunction)
      {
        this.WrappedFunction = wrappedFunction;
      }

      public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> Invoke(string arg60)
      {
        FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> obj = this.WrappedFunction.Invoke(arg60);
        return new SICKScannerTelegramData.CurriedClosure4(obj);
      }
    }

    /// <summary>
    /// Six-argument level: its Invoke consumes one string and leaves five for CurriedClosure5.
    /// </summary>
    [Serializable]
    internal sealed class CurriedClosure6 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> WrappedFunction;

      [DebuggerNonUserCode]
      internal CurriedClosure6(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> wrappedFunction)
      {
        this.WrappedFunction = wrappedFunction;
      }

      public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> Invoke(string arg50)
      {
        FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> obj = this.WrappedFunction.Invoke(arg50);
        return new SICKScannerTelegramData.CurriedClosure5(obj);
      }
    }

    /// <summary>
    /// Seven-argument level: its Invoke consumes one string and leaves six for CurriedClosure6.
    /// </summary>
    [Serializable]
    internal sealed class CurriedClosure7 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> WrappedFunction;

      [DebuggerNonUserCode]
      internal CurriedClosure7(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> wrappedFunction)
      {
        this.WrappedFunction = wrappedFunction;
      }

      public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> Invoke(string arg40)
      {
        FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> obj = this.WrappedFunction.Invoke(arg40);
        return new SICKScannerTelegramData.CurriedClosure6(obj);
      }
    }

    /// <summary>
    /// Eight-argument level: its Invoke consumes one string and leaves seven for CurriedClosure7.
    /// </summary>
    [Serializable]
    internal sealed class CurriedClosure8 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>> WrappedFunction;

      [DebuggerNonUserCode]
      internal CurriedClosure8(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>> wrappedFunction)
      {
        this.WrappedFunction = wrappedFunction;
      }

      public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> Invoke(string arg30)
      {
        FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> obj = this.WrappedFunction.Invoke(arg30);
        return new SICKScannerTelegramData.CurriedClosure7(obj);
      }
    }

    /// <summary>
    /// Nine-argument level: its Invoke consumes one string and leaves eight for CurriedClosure8.
    /// </summary>
    [Serializable]
    internal sealed class CurriedClosure9 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>> WrappedFunction;

      [DebuggerNonUserCode]
      internal CurriedClosure9(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>> wrappedFunction)
      {
        this.WrappedFunction = wrappedFunction;
      }

      public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>> Invoke(string arg20)
      {
        FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>> obj = this.WrappedFunction.Invoke(arg20);
        return new SICKScannerTelegramData.CurriedClosure8(obj);
      }
    }

    /// <summary>
    /// Top of the chain. Ten Invoke calls in turn pass down to CurriedClosure1 and give the same
    /// string as applying the ten arguments to WrappedFunction directly. Ten wrapper objects are
    /// allocated along the way, one per argument.
    /// </summary>
    [Serializable]
    internal sealed class CurriedClosure10 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>> WrappedFunction;

      [DebuggerNonUserCode]
      internal CurriedClosure10(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>> wrappedFunction)
      {
        this.WrappedFunction = wrappedFunction;
      }

      public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>> Invoke(string arg10)
      {
        FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>> obj = this.WrappedFunction.Invoke(arg10);
        // Unlike CurriedClosure9Head, the partial result stays within the numbered CurriedClosure
        // series.
        return new SICKScannerTelegramData.CurriedClosure9(obj);
      }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class OutputRange : IEquatable<OutputRange>, IStructuralEquatable
    {
      /// <summary>
      /// The constructor is internal, so only types in this assembly can derive from OutputRange.
      /// Callers build values through the two New factory methods.
      /// </summary>
      [DebuggerNonUserCode]
      internal OutputRange()
      {
      }

      /// <summary>
      /// Union case 0. The resolution and angle range are stored by the LMS1xx_OutputRange
      /// subclass, and IsLMS1xx_OutputRange later recognises the value by its type.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static OutputRange NewLMS1xx_OutputRange(LMS1xxAngularResolution angularResolution, AngleRange.LMS1xxAngleRange angleRange)
      {
        return new LMS1xx_OutputRange(angularResolution, angleRange);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsLMS1xx_OutputRange
      {
        [DebuggerNonUserCode]
        get
        {
          // A type test rather than a stored flag, so the answer always agrees with the concrete
          // class that was built.
          return this is LMS1xx_OutputRange;
        }
      }

      /// <summary>
      /// Union case 1, for LMS5xx resolutions and angle ranges. Its parameter types differ from
      /// case 0, so an LMS1xx resolution cannot be passed here.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static OutputRange NewLMS5xx_OutputRange(LMS5xxAngularResolution angularResolution, AngleRange.LMS5xxAngleRange angleRange)
      {
        return new LMS5xx_OutputRange(angularResolution, angleRange);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsLMS5xx_OutputRange
      {
        [DebuggerNonUserCode]
        get
        {
          return this is LMS5xx_OutputRange;
        }
      }

      /// <summary>
      /// Tag is derived from the type, not stored. An LMS5xx_OutputRange reports 1 and every other
      /// instance reports 0, matching the case numbers on the two factory methods. A new case would
      /// need its own branch here, or it would report 0.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          if (this is LMS5xx_OutputRange)
          {
            return 1;
          }
          else
          {
            return 0;
          }
        }
      }

      /// <summary>
      /// Backs the DebuggerDisplay attribute on the class. With nq, the debugger shows the returned
      /// text without surrounding quotes.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        // Builds an F# %A structured printer for OutputRange and applies it to this value, so the
        // debugger text names the union case and its fields.
        return (ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OutputRange, string>>((PrintfFormat<FSharpFunc<SICKScannerTelegramData.OutputRange, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<OutputRange, string>, Unit, string, string, string>("%+0.8A")).Invoke(this));
      }

      /// <summary>
      /// Uses the same %A structured formatting as the debugger view but with a shorter format
      /// string. The text therefore follows the actual union case and its field values, not a fixed
      /// type name.
      /// </summary>
      public override string ToString()
      {
        return  (ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OutputRange, string>>((PrintfFormat<FSharpFunc<SICKScannerTelegramData.OutputRange, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<OutputRange, string>, Unit, string, string, SICKScannerTelegramData.OutputRange>("%+A")).Invoke(this));
      }
    }
  }
}
