/*
 * Gives the LMS5xx scan-data configuration case its Time and OutputRate accessors, and supplies
 * debugger views for the LMS1xx and LMS5xx configuration cases. It also builds a chain of function
 * wrappers that each take one string at a time. Each debug view holds a reference to one
 * configuration object and re-exposes its eight stored fields as properties, numbered 0 to 7 in
 * the case's field order. The wrappers nest: invoking one with a string forwards it to its inner
 * function and wraps the result in the next smaller wrapper, until the innermost returns a plain
 * string after nine strings in total.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

namespace ScannerControl.SICK
{
	public static partial class SICKScannerTelegramData
	{
		public abstract partial class ScanDataCfg : IEquatable<ScanDataCfg>, IComparable<ScanDataCfg>, IComparable, IStructuralEquatable, IStructuralComparable
		{
			public partial class LMS5xx_ScanDataCfg : ScanDataCfg
			{
				/// <summary>
				/// Variant 1 with sequence number 6 ties this property to the seventh stored field
				/// of the LMS5xx case. The debug view below uses the same pair, so both must change
				/// together if the fields are reordered.
				/// </summary>
				[CompilationMapping(SourceConstructFlags.Field, 1, 6)]
				[DebuggerNonUserCode]
				public SICKBool Time => time;

				/// <summary>
				/// The last of the eight mapped fields (index 7) of variant 1; it returns the
				/// stored outputRate unchanged as an unsigned 16-bit value.
				/// </summary>
				[CompilationMapping(SourceConstructFlags.Field, 1, 7)]
				[DebuggerNonUserCode]
				public ushort OutputRate => outputRate;
			}

			/// <summary>
			/// Debugger display for an LMS1xx_ScanDataCfg. It reads the object's fields directly
			/// rather than through its own members, so the debugger shows the raw stored state.
			/// </summary>
			[CompilerGenerated]
			internal class LMS1xxScanDataCfgDebugView
			{
				/// <summary>
				/// Hidden from the debugger so that only the eight field properties appear, not the
				/// wrapped object a second time.
				/// </summary>
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal LMS1xx_ScanDataCfg _obj;

				/// <summary>
				/// Keeps the given object by reference, so later inspection reflects the object's
				/// current field values.
				/// </summary>
				[DebuggerNonUserCode]
				public LMS1xxScanDataCfgDebugView(LMS1xx_ScanDataCfg obj)
				{
					_obj = obj;
				}

				/// <summary>
				/// Variant 0 marks the LMS1xx case. Indices 0 through 7 follow the field order and
				/// match the case's own mapping.
				/// </summary>
				[CompilationMapping(SourceConstructFlags.Field, 0, 0)]
				[DebuggerNonUserCode]
				public LMS1xxDataChannel DataChannel => _obj.dataChannel;

				[CompilationMapping(SourceConstructFlags.Field, 0, 1)]
				[DebuggerNonUserCode]
				public SICKBool Remission => _obj.remission;

				[CompilationMapping(SourceConstructFlags.Field, 0, 2)]
				[DebuggerNonUserCode]
				public LMSEncoder Encoder => _obj.encoder;

				/// <summary>
				/// Mirrors the positionValaue field under its existing spelling. Renaming the field
				/// alone would stop this property from compiling.
				/// </summary>
				[CompilationMapping(SourceConstructFlags.Field, 0, 3)]
				[DebuggerNonUserCode]
				public SICKBool PositionValaue => _obj.positionValaue;

				[CompilationMapping(SourceConstructFlags.Field, 0, 4)]
				[DebuggerNonUserCode]
				public SICKBool DeviceName => _obj.deviceName;

				[CompilationMapping(SourceConstructFlags.Field, 0, 5)]
				[DebuggerNonUserCode]
				public SICKBool Comment => _obj.comment;

				[CompilationMapping(SourceConstructFlags.Field, 0, 6)]
				[DebuggerNonUserCode]
				public SICKBool Time => _obj.time;

				/// <summary>
				/// Closes the LMS1xx list at index 7. A field added to the case appears here only
				/// if a property with the next index is added too.
				/// </summary>
				[CompilationMapping(SourceConstructFlags.Field, 0, 7)]
				[DebuggerNonUserCode]
				public ushort OutputRate => _obj.outputRate;
			}

			/// <summary>
			/// Same shape as the LMS1xx view, but for LMS5xx_ScanDataCfg: every mapping uses
			/// variant 1, and the channel type is LMS5xxDataChannel.
			/// </summary>
			[CompilerGenerated]
			internal class LMS5xxScanDataCfgDebugView
			{
				/// <summary>
				/// Not shown by the debugger, for the same reason as in the LMS1xx view.
				/// </summary>
				[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
				internal LMS5xx_ScanDataCfg _obj;

				[DebuggerNonUserCode]
				public LMS5xxScanDataCfgDebugView(LMS5xx_ScanDataCfg obj)
				{
					_obj = obj;
				}

				/// <summary>
				/// Index 0 of variant 1. Only the channel type differs from the LMS1xx view;
				/// Remission, Encoder and the flag fields have the same types in both views.
				/// </summary>
				[CompilationMapping(SourceConstructFlags.Field, 1, 0)]
				[DebuggerNonUserCode]
				public LMS5xxDataChannel DataChannel => _obj.dataChannel;

				[CompilationMapping(SourceConstructFlags.Field, 1, 1)]
				[DebuggerNonUserCode]
				public SICKBool Remission => _obj.remission;

				[CompilationMapping(SourceConstructFlags.Field, 1, 2)]
				[DebuggerNonUserCode]
				public LMSEncoder Encoder => _obj.encoder;

				[CompilationMapping(SourceConstructFlags.Field, 1, 3)]
				[DebuggerNonUserCode]
				public SICKBool PositionValaue => _obj.positionValaue;

				[CompilationMapping(SourceConstructFlags.Field, 1, 4)]
				[DebuggerNonUserCode]
				public SICKBool DeviceName => _obj.deviceName;

				[CompilationMapping(SourceConstructFlags.Field, 1, 5)]
				[DebuggerNonUserCode]
				public SICKBool Comment => _obj.comment;

				/// <summary>
				/// Indices 6 and 7 here match the Time and OutputRate properties declared on
				/// LMS5xx_ScanDataCfg above, so the view and the case show the same values.
				/// </summary>
				[CompilationMapping(SourceConstructFlags.Field, 1, 6)]
				[DebuggerNonUserCode]
				public SICKBool Time => _obj.time;

				[CompilationMapping(SourceConstructFlags.Field, 1, 7)]
				[DebuggerNonUserCode]
				public ushort OutputRate => _obj.outputRate;
			}
		}

		/// <summary>
		/// Innermost wrapper: it takes the last of the nine strings and returns the final string
		/// from its inner function.
		/// </summary>
		[CompilerGenerated]
		[Serializable]
		internal sealed class CurriedStringClosure1 : FSharpFunc<string, string>
		{
			/// <summary>
			/// The wrapped function, assigned in the constructor. It is a public field on an
			/// internal class, so any code in the same assembly can also read or replace it.
			/// </summary>
			[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, string> Inner;

			[DebuggerNonUserCode]
			internal CurriedStringClosure1(FSharpFunc<string, string> inner)
			{
				this.Inner = inner;
			}

			/// <summary>
			/// Adds nothing of its own: the result is exactly Inner's result for arg100.
			/// </summary>
			public override string Invoke(string arg100)
			{
				return Inner.Invoke(arg100);
			}
		}

		/// <summary>
		/// Handles the last two strings: the first goes to Inner now, and the second goes to the
		/// CurriedStringClosure1 it returns.
		/// </summary>
		[CompilerGenerated]
		[Serializable]
		internal sealed class CurriedStringClosure2 : FSharpFunc<string, FSharpFunc<string, string>>
		{
			[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, FSharpFunc<string, string>> Inner;

			[DebuggerNonUserCode]
			internal CurriedStringClosure2(FSharpFunc<string, FSharpFunc<string, string>> inner)
			{
				this.Inner = inner;
			}

			/// <summary>
			/// Applies only the first string and defers the rest by wrapping the partial function
			/// in the one-string wrapper.
			/// </summary>
			public override FSharpFunc<string, string> Invoke(string arg90)
			{
				FSharpFunc<string, string> arg901 = Inner.Invoke(arg90);
				return new CurriedStringClosure1(arg901);
			}
		}

		[CompilerGenerated]
		[Serializable]
		internal sealed class CurriedStringClosure3 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
		{
			[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Inner;

			[DebuggerNonUserCode]
			internal CurriedStringClosure3(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> inner)
			{
				this.Inner = inner;
			}

			/// <summary>
			/// Applies one of the three remaining strings and returns a two-string wrapper.
			/// </summary>
			public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string arg80)
			{
				FSharpFunc<string, FSharpFunc<string, string>> arg801 = Inner.Invoke(arg80);
				return new CurriedStringClosure2(arg801);
			}
		}

		/// <summary>
		/// Four strings left. Each step down the chain consumes exactly one string and lowers the
		/// count by one.
		/// </summary>
		[CompilerGenerated]
		[Serializable]
		internal sealed class CurriedStringClosure4 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>
		{
			[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> Inner;

			[DebuggerNonUserCode]
			internal CurriedStringClosure4(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> inner)
			{
				this.Inner = inner;
			}

			public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Invoke(string arg70)
			{
				FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> arg701 = Inner.Invoke(arg70);
				return new CurriedStringClosure3(arg701);
			}
		}

		/// <summary>
		/// Five strings left; after applying arg60 to Inner, it returns a four-string wrapper.
		/// </summary>
		[CompilerGenerated]
		[Serializable]
		internal sealed class CurriedStringClosure5 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>
		{
			[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> Inner;

			[DebuggerNonUserCode]
			internal CurriedStringClosure5(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> inner)
			{
				this.Inner = inner;
			}

			public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> Invoke(string arg60)
			{
				FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> arg601 = Inner.Invoke(arg60);
				return new CurriedStringClosure4(arg601);
			}
		}

		/// <summary>
		/// Six strings left; it delegates the same way and wraps the result in
		/// CurriedStringClosure5.
		/// </summary>
		[CompilerGenerated]
		[Serializable]
		internal sealed class CurriedStringClosure6 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>
		{
			[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> Inner;

			[DebuggerNonUserCode]
			internal CurriedStringClosure6(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> inner)
			{
				this.Inner = inner;
			}

			public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> Invoke(string arg50)
			{
				FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> arg501 = Inner.Invoke(arg50);
				return new CurriedStringClosure5(arg501);
			}
		}

		/// <summary>
		/// Seven strings left; it wraps Inner's result in CurriedStringClosure6.
		/// </summary>
		[CompilerGenerated]
		[Serializable]
		internal sealed class CurriedStringClosure7 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>
		{
			[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> Inner;

			[DebuggerNonUserCode]
			internal CurriedStringClosure7(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> inner)
			{
				this.Inner = inner;
			}

			public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> Invoke(string arg40)
			{
				FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> arg401 = Inner.Invoke(arg40);
				return new CurriedStringClosure6(arg401);
			}
		}

		/// <summary>
		/// Eight strings left; its Invoke produces a CurriedStringClosure7.
		/// </summary>
		[CompilerGenerated]
		[Serializable]
		internal sealed class CurriedStringClosure8 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>
		{
			[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>> Inner;

			[DebuggerNonUserCode]
			internal CurriedStringClosure8(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>> inner)
			{
				this.Inner = inner;
			}

			public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> Invoke(string arg30)
			{
				FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> arg301 = Inner.Invoke(arg30);
				return new CurriedStringClosure7(arg301);
			}
		}

		/// <summary>
		/// Outermost wrapper, taking nine strings in total. Trace with s1..s9: s1 gives a
		/// CurriedStringClosure8, s2 gives a CurriedStringClosure7, and so on down to
		/// CurriedStringClosure1, whose Invoke with s9 returns the string.
		/// </summary>
		[CompilerGenerated]
		[Serializable]
		internal sealed class CurriedClosure8Result : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>
		{
			[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>> Inner;

			[DebuggerNonUserCode]
			internal CurriedClosure8Result(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>> inner)
			{
				this.Inner = inner;
			}

			/// <summary>
			/// Inner is called as soon as each string arrives, so any work Inner does per argument
			/// happens step by step rather than all at the end.
			/// </summary>
			public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>> Invoke(string arg20)
			{
				FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>> arg201 = Inner.Invoke(arg20);
				// The class number and arity differ by one here: this class takes nine strings,
				// but it hands the eight-string remainder to CurriedStringClosure8.
				return new CurriedStringClosure8(arg201);
			}
		}
	}
}
