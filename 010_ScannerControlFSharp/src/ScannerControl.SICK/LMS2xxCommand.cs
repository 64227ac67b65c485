/*
 * Represents one command for an LMS2xx scanner as an immutable tagged value with four cases:
 * InitialiseAndReset with no data, RequestMeasuredValues, SwitchOperatingMode, and
 * SetAngularViewAndResolution with a scan angle and an angular resolution. Each instance stores an
 * integer tag from 0 to 3, and the three cases that carry data are nested subclasses that hold
 * their payload in readonly fields. Equality, hashing and ordering read the tag first and only
 * look at the payloads when both tags match, handing each payload to its own Equals, GetHashCode
 * or CompareTo. The debugger proxies and the two text methods only read existing state and never
 * change it.
 */
namespace ScannerControl.SICK
{
    using System.Diagnostics;
    using Microsoft.FSharp.Core;

    /// <summary>
    /// Uses the FSharp.Core union shape: the attributes mark the class as a sum type so that F#
    /// printing and reflection see its cases. The interfaces give plain and comparer-driven
    /// equality and ordering, and all of them follow the same tag-then-payload rule.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public class LMS2xxCommand : global::System.IEquatable<LMS2xxCommand>, global::System.Collections.IStructuralEquatable, global::System.IComparable<LMS2xxCommand>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Case number, fixed in the constructor: 0 for InitialiseAndReset and 1, 2 and 3 for the
        /// nested subclasses. Every switch in the comparison, equality and hash methods casts to a
        /// subclass based on this value. The tag and the runtime type must therefore always match,
        /// or those casts throw.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// The one shared instance for the case that carries no data. InitialiseAndReset hands out
        /// this object every time, so only one object ever exists for that case.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxCommand _unique_InitialiseAndReset = new LMS2xxCommand(0);

        /// <summary>
        /// Internal so that new cases come only from the static factory members and the nested
        /// subclasses. Each subclass passes its own fixed tag to this constructor.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal LMS2xxCommand(int _tag)
        {
            this._tag = _tag;
        }
        /// <summary>
        /// Returns the shared singleton and allocates nothing. Two results of this getter are the
        /// same reference and also compare equal through Equals.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public static LMS2xxCommand InitialiseAndReset
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                return LMS2xxCommand._unique_InitialiseAndReset;
            }
        }
        /// <summary>
        /// Tests the stored tag rather than the runtime type. The Is... properties below do the
        /// same with tags 1, 2 and 3.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsInitialiseAndReset
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
                return this.Tag == 0;
            }
        }
        /// <summary>
        /// Factory for case 1. It wraps the request payload in a new RequestMeasuredValues subclass
        /// instance, and each call gives a distinct object.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static LMS2xxCommand NewRequestMeasuredValues(LMS2xxRequestMeasuredValues item)
        {
            return new LMS2xxCommand.RequestMeasuredValues(item);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsRequestMeasuredValues
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
                return this.Tag == 1;
            }
        }
        /// <summary>
        /// Factory for case 2. The mode payload is kept as it is given, and no value is checked
        /// here.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static LMS2xxCommand NewSwitchOperatingMode(LMS2xxSwitchOperatingMode item)
        {
            return new LMS2xxCommand.SwitchOperatingMode(item);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsSwitchOperatingMode
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
                return this.Tag == 2;
            }
        }
        /// <summary>
        /// Factory for case 3. The order of the two arguments matters, because ordering and hashing
        /// treat item1, the scan angle, and item2, the resolution, differently.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static LMS2xxCommand NewSetAngularViewAndResolution(LMS2xxScanAngle item1, LMS2xxAngularResolution item2)
        {
            return new LMS2xxCommand.SetAngularViewAndResolution(item1, item2);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsSetAngularViewAndResolution
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
                return this.Tag == 3;
            }
        }
        /// <summary>
        /// Public read-only view of _tag. Callers can switch on it instead of testing each Is...
        /// property in turn.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public int Tag
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
                return this._tag;
            }
        }
        /// <summary>
        /// Text that the DebuggerDisplay attribute shows for the value. It uses F# structured
        /// printing with a depth-limited format, so large payloads stay short in debugger windows.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal object __DebugDisplay()
        {
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<LMS2xxCommand, string>>(new PrintfFormat<FSharpFunc<LMS2xxCommand, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }
        /// <summary>
        /// Formats the whole case and its payload with F# structured printing. The text comes from
        /// the case name and the payload fields.
        /// </summary>
        public override string ToString()
        {
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<LMS2xxCommand, string>>(new PrintfFormat<FSharpFunc<LMS2xxCommand, string>, Unit, string, string, LMS2xxCommand>("%+A")).Invoke(this);
        }
        /// <summary>
        /// Case 1 subclass. Its constructor passes tag 1 to the base constructor, so
        /// IsRequestMeasuredValues is true for its instances and the casts in the comparison
        /// methods succeed.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(LMS2xxCommand.RequestMeasuredValuesDebugView))]
        public class RequestMeasuredValues : LMS2xxCommand
        {
            /// <summary>
            /// Holds the payload. Equals, GetHashCode and CompareTo read this field directly on the
            /// cast subclass.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly LMS2xxRequestMeasuredValues item;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal RequestMeasuredValues(LMS2xxRequestMeasuredValues item) : base(1)
            {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public LMS2xxRequestMeasuredValues Item
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.item;
                }
            }
        }
        /// <summary>
        /// Case 2 subclass. It passes tag 2 to the base constructor and holds one
        /// SwitchOperatingMode payload.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(LMS2xxCommand.SwitchOperatingModeDebugView))]
        public class SwitchOperatingMode : LMS2xxCommand
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly LMS2xxSwitchOperatingMode item;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SwitchOperatingMode(LMS2xxSwitchOperatingMode item) : base(2)
            {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public LMS2xxSwitchOperatingMode Item
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.item;
                }
            }
        }
        /// <summary>
        /// Case 3 subclass, and the only case with two fields. It passes tag 3 to the base
        /// constructor.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(LMS2xxCommand.SetAngularViewAndResolutionDebugView))]
        public class SetAngularViewAndResolution : LMS2xxCommand
        {
            /// <summary>
            /// item1 is compared and hashed as the outer value, and item2 as the inner value.
            /// Swapping them changes the ordering and the hash results.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly LMS2xxScanAngle item1;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly LMS2xxAngularResolution item2;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SetAngularViewAndResolution(LMS2xxScanAngle item1, LMS2xxAngularResolution item2) : base(3)
            {
                this.item1 = item1;
                this.item2 = item2;
            }
            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public LMS2xxScanAngle Item1
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.item1;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public LMS2xxAngularResolution Item2
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.item2;
                }
            }
        }
        /// <summary>
        /// Proxy that the DebuggerTypeProxy attribute on RequestMeasuredValues names. It shows the
        /// payload as a public Item even though the stored field is internal and hidden from the
        /// debugger. The two proxies after it do the same for cases 2 and 3.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class RequestMeasuredValuesDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal LMS2xxCommand.RequestMeasuredValues _obj;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public RequestMeasuredValuesDebugView(LMS2xxCommand.RequestMeasuredValues obj)
            {
                this._obj = obj;
            }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public LMS2xxRequestMeasuredValues Item
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this._obj.item;
                }
            }
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class SwitchOperatingModeDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal LMS2xxCommand.SwitchOperatingMode _obj;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public SwitchOperatingModeDebugView(LMS2xxCommand.SwitchOperatingMode obj)
            {
                this._obj = obj;
            }
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public LMS2xxSwitchOperatingMode Item
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this._obj.item;
                }
            }
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class SetAngularViewAndResolutionDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal LMS2xxCommand.SetAngularViewAndResolution _obj;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public SetAngularViewAndResolutionDebugView(LMS2xxCommand.SetAngularViewAndResolution obj)
            {
                this._obj = obj;
            }
            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public LMS2xxScanAngle Item1
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this._obj.item1;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public LMS2xxAngularResolution Item2
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this._obj.item2;
                }
            }
        }

        /// <summary>
        /// Orders by tag first, so InitialiseAndReset &lt; RequestMeasuredValues &lt;
        /// SwitchOperatingMode &lt; SetAngularViewAndResolution. Payloads are compared with the F#
        /// generic comparer only when both tags are equal.
        /// </summary>
        public int CompareTo(LMS2xxCommand obj)
        {
            // A null argument sorts before any instance, so a non-null receiver compared with null
            // returns 1.
            if (this != null)
            {
                if (obj != null)
                {
                    int num = this._tag;
                    int num2 = obj._tag;
                    if (num == num2)
                    {
                        switch (this.Tag)
                        {
                        case 0:
                            return 0;

                        // The tags are equal, so both objects are the same subclass and the casts
                        // cannot fail.
                        case 1:
                        {
                            LMS2xxCommand.RequestMeasuredValues requestMeasuredValues = (LMS2xxCommand.RequestMeasuredValues)this;
                            LMS2xxCommand.RequestMeasuredValues requestMeasuredValues2 = (LMS2xxCommand.RequestMeasuredValues)obj;
                            global::System.Collections.IComparer genericComparer = LanguagePrimitives.GenericComparer;
                            return requestMeasuredValues.item.CompareTo(requestMeasuredValues2.item, genericComparer);
                        }
                        case 2:
                        {
                            LMS2xxCommand.SwitchOperatingMode switchOperatingMode = (LMS2xxCommand.SwitchOperatingMode)this;
                            LMS2xxCommand.SwitchOperatingMode switchOperatingMode2 = (LMS2xxCommand.SwitchOperatingMode)obj;
                            global::System.Collections.IComparer genericComparer = LanguagePrimitives.GenericComparer;
                            return switchOperatingMode.item.CompareTo(switchOperatingMode2.item, genericComparer);
                        }
                        case 3:
                        {
                            LMS2xxCommand.SetAngularViewAndResolution setAngularViewAndResolution = (LMS2xxCommand.SetAngularViewAndResolution)this;
                            LMS2xxCommand.SetAngularViewAndResolution setAngularViewAndResolution2 = (LMS2xxCommand.SetAngularViewAndResolution)obj;
                            global::System.Collections.IComparer genericComparer = LanguagePrimitives.GenericComparer;
                            // Lexicographic order: the scan angles decide first, and the
                            // resolutions are compared only when the angles are equal.
                            int num3 = setAngularViewAndResolution.item1.CompareTo(setAngularViewAndResolution2.item1, genericComparer);
                            if (num3 != 0)
                            {
                                return num3;
                            }
                            genericComparer = LanguagePrimitives.GenericComparer;
                            return setAngularViewAndResolution.item2.CompareTo(setAngularViewAndResolution2.item2, genericComparer);
                        }
                        }
                    }
                    // Reached only when the tags differ. The tag difference gives the sign, for
                    // example 0 - 2 = -2 when InitialiseAndReset is compared with
                    // SwitchOperatingMode. Tags lie in 0..3, so the subtraction cannot overflow.
                    return num - num2;
                }
                return 1;
            }
            // Leads to the same result as the null check above: null against null gives 0, and
            // null against an instance gives -1.
            return (obj == null) ? 0 : -1;
        }

        /// <summary>
        /// The explicit cast makes a non-null argument of any other type throw InvalidCastException
        /// instead of returning a result.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((LMS2xxCommand)obj);
        }

        /// <summary>
        /// Same algorithm as CompareTo(LMS2xxCommand), but the caller's comparer is passed to each
        /// payload comparison instead of the generic comparer. This lets structural comparison of
        /// an enclosing value flow down into the payloads.
        /// </summary>
        public int CompareTo(object obj, global::System.Collections.IComparer comp)
        {
            // Also throws InvalidCastException when obj has another type; a null obj passes the
            // cast and is handled below.
            LMS2xxCommand hms2xxCommand = (LMS2xxCommand)obj;
            if (this != null)
            {
                if ((LMS2xxCommand)obj != null)
                {
                    int num = this._tag;
                    int num2 = hms2xxCommand._tag;
                    if (num == num2)
                    {
                        switch (this.Tag)
                        {
                        case 0:
                            return 0;

                        case 1:
                        {
                            LMS2xxCommand.RequestMeasuredValues requestMeasuredValues = (LMS2xxCommand.RequestMeasuredValues)this;
                            LMS2xxCommand.RequestMeasuredValues requestMeasuredValues2 = (LMS2xxCommand.RequestMeasuredValues)hms2xxCommand;
                            return requestMeasuredValues.item.CompareTo(requestMeasuredValues2.item, comp);
                        }
                        case 2:
                        {
                            LMS2xxCommand.SwitchOperatingMode switchOperatingMode = (LMS2xxCommand.SwitchOperatingMode)this;
                            LMS2xxCommand.SwitchOperatingMode switchOperatingMode2 = (LMS2xxCommand.SwitchOperatingMode)hms2xxCommand;
                            return switchOperatingMode.item.CompareTo(switchOperatingMode2.item, comp);
                        }
                        case 3:
                        {
                            LMS2xxCommand.SetAngularViewAndResolution setAngularViewAndResolution = (LMS2xxCommand.SetAngularViewAndResolution)this;
                            LMS2xxCommand.SetAngularViewAndResolution setAngularViewAndResolution2 = (LMS2xxCommand.SetAngularViewAndResolution)hms2xxCommand;
                            int num3 = setAngularViewAndResolution.item1.CompareTo(setAngularViewAndResolution2.item1, comp);
                            if (num3 != 0)
                            {
                                return num3;
                            }
                            return setAngularViewAndResolution.item2.CompareTo(setAngularViewAndResolution2.item2, comp);
                        }
                        }
                    }
                    return num - num2;
                }
                return 1;
            }
            return ((LMS2xxCommand)obj == null) ? 0 : -1;
        }

        /// <summary>
        /// Mixes the tag into the payload hash, so equal payloads under different cases hash
        /// differently. Case 1 with num = 1 gives (1 &lt;&lt; 6) + (1 &gt;&gt; 2) = 64, and the
        /// result is -1640531527 + payloadHash + 64.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                switch (this.Tag)
                {
                // The case with no data hashes to its tag, which is 0.
                case 0:
                    return this._tag;

                case 1:
                {
                    LMS2xxCommand.RequestMeasuredValues requestMeasuredValues = (LMS2xxCommand.RequestMeasuredValues)this;
                    // Local copy of this case's tag that feeds the shift-and-add mix.
                    int num = 1;
                    return -1640531527 + (requestMeasuredValues.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                }
                case 2:
                {
                    LMS2xxCommand.SwitchOperatingMode switchOperatingMode = (LMS2xxCommand.SwitchOperatingMode)this;
                    int num2 = 2;
                    return -1640531527 + (switchOperatingMode.item.GetHashCode(comp) + ((num2 << 6) + (num2 >> 2)));
                }
                case 3:
                {
                    LMS2xxCommand.SetAngularViewAndResolution setAngularViewAndResolution = (LMS2xxCommand.SetAngularViewAndResolution)this;
                    int num3 = 3;
                    // Case 3 hashes in two rounds. It first mixes item2 with the tag: (3 << 6) +
                    // (3 >> 2) = 192 + 0, so num4 = -1640531527 + item2Hash + 192.
                    int num4 = -1640531527 + (setAngularViewAndResolution.item2.GetHashCode(comp) + ((num3 << 6) + (num3 >> 2)));
                    // The second round mixes item1 with num4 shifted the same way, (num4 << 6) +
                    // (num4 >> 2). Integer arithmetic wraps on overflow, so large hashes give a
                    // negative result instead of an error.
                    return -1640531527 + (setAngularViewAndResolution.item1.GetHashCode(comp) + ((num4 << 6) + (num4 >> 2)));
                }
                }
            }
            // Hash of a null receiver. Equal values must give equal hashes, so this stays
            // consistent with Equals treating null as equal only to null.
            return 0;
        }

        /// <summary>
        /// Sealed and routed through the F# generic equality comparer, so the plain hash and the
        /// comparer-driven hash agree for the same value.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Structural equality that passes the given comparer down to each payload. Unlike
        /// CompareTo(object, IComparer), it uses a safe 'as' cast, so an argument of another type
        /// returns false instead of throwing.
        /// </summary>
        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                // A null obj or one of another type gives null here and leads to false further
                // down.
                LMS2xxCommand hms2xxCommand = obj as LMS2xxCommand;
                if (hms2xxCommand != null)
                {
                    int num = this._tag;
                    int num2 = hms2xxCommand._tag;
                    if (num == num2)
                    {
                        switch (this.Tag)
                        {
                        case 0:
                            return true;

                        case 1:
                        {
                            LMS2xxCommand.RequestMeasuredValues requestMeasuredValues = (LMS2xxCommand.RequestMeasuredValues)this;
                            LMS2xxCommand.RequestMeasuredValues requestMeasuredValues2 = (LMS2xxCommand.RequestMeasuredValues)hms2xxCommand;
                            return requestMeasuredValues.item.Equals(requestMeasuredValues2.item, comp);
                        }
                        case 2:
                        {
                            LMS2xxCommand.SwitchOperatingMode switchOperatingMode = (LMS2xxCommand.SwitchOperatingMode)this;
                            LMS2xxCommand.SwitchOperatingMode switchOperatingMode2 = (LMS2xxCommand.SwitchOperatingMode)hms2xxCommand;
                            return switchOperatingMode.item.Equals(switchOperatingMode2.item, comp);
                        }
                        case 3:
                        {
                            LMS2xxCommand.SetAngularViewAndResolution setAngularViewAndResolution = (LMS2xxCommand.SetAngularViewAndResolution)this;
                            LMS2xxCommand.SetAngularViewAndResolution setAngularViewAndResolution2 = (LMS2xxCommand.SetAngularViewAndResolution)hms2xxCommand;
                            // Short-circuits: item2 is checked only when item1 already matches.
                            if (setAngularViewAndResolution.item1.Equals(setAngularViewAndResolution2.item1, comp))
                            {
                                return setAngularViewAndResolution.item2.Equals(setAngularViewAndResolution2.item2, comp);
                            }
                            return false;
                        }
                        }
                    }
                    return false;
                }
                return false;
            }
            // Equality for a null receiver: true only when obj is also null.
            return obj == null;
        }

        /// <summary>
        /// Typed equality. It calls each payload's own Equals without a comparer, so the result can
        /// differ from the comparer-driven overload only where the payload types treat the two
        /// paths differently.
        /// </summary>
        public bool Equals(LMS2xxCommand obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = this._tag;
                    int num2 = obj._tag;
                    if (num == num2)
                    {
                        switch (this.Tag)
                        {
                        case 0:
                            return true;

                        case 1:
                        {
                            LMS2xxCommand.RequestMeasuredValues requestMeasuredValues = (LMS2xxCommand.RequestMeasuredValues)this;
                            LMS2xxCommand.RequestMeasuredValues requestMeasuredValues2 = (LMS2xxCommand.RequestMeasuredValues)obj;
                            // Both objects have tag 1 here, so the payload check alone decides the
                            // result.
                            return requestMeasuredValues.item.Equals(requestMeasuredValues2.item);
                        }
                        case 2:
                        {
                            LMS2xxCommand.SwitchOperatingMode switchOperatingMode = (LMS2xxCommand.SwitchOperatingMode)this;
                            LMS2xxCommand.SwitchOperatingMode switchOperatingMode2 = (LMS2xxCommand.SwitchOperatingMode)obj;
                            return switchOperatingMode.item.Equals(switchOperatingMode2.item);
                        }
                        case 3:
                        {
                            LMS2xxCommand.SetAngularViewAndResolution setAngularViewAndResolution = (LMS2xxCommand.SetAngularViewAndResolution)this;
                            LMS2xxCommand.SetAngularViewAndResolution setAngularViewAndResolution2 = (LMS2xxCommand.SetAngularViewAndResolution)obj;
                            // Both fields must match. A difference in either the scan angle or the
                            // resolution makes the commands unequal.
                            return setAngularViewAndResolution.item1.Equals(setAngularViewAndResolution2.item1) && setAngularViewAndResolution.item2.Equals(setAngularViewAndResolution2.item2);
                        }
                        }
                    }
                    return false;
                }
                return false;
            }
            // Returns true only when both sides are null, matching the null rule in the structural
            // overload.
            return obj == null;
        }

        /// <summary>
        /// Sealed so that Equals(object) and GetHashCode cannot drift apart in a derived class. Any
        /// object that is not an LMS2xxCommand, null included, is unequal.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            // The 'as' cast turns a wrong type into null, and the null check then returns false
            // before the typed Equals runs.
            LMS2xxCommand hms2xxCommand = obj as LMS2xxCommand;
            return hms2xxCommand != null && this.Equals(hms2xxCommand);
        }
    }
}
