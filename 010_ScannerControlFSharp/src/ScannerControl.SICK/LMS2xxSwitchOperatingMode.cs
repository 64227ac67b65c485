/*
 * Holds one of three operating-mode choices for an LMS2xx device as a closed union: installation
 * mode with no payload, a monitoring mode carrying an LMS2xxMonitoringMode, and a data-rate
 * setting carrying an LMS2xxDataRate. Every constructor is internal, so outside callers create
 * values only through the static InstallationMode property and the NewMonitoringMode and
 * NewSetDataRate factories, and they tell cases apart with the Is properties or Tag. Equality,
 * ordering and hashing all separate cases by Tag (0, 1, 2) first and only then defer to the
 * payload's own structural equality and comparison. Text output goes through FSharp.Core's
 * printf-style %A formatting.
 */
namespace ScannerControl.SICK {
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  
  [global::System.Serializable()][global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)][global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")][global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
  public abstract class LMS2xxSwitchOperatingMode : global::System.IEquatable<LMS2xxSwitchOperatingMode>, global::System.Collections.IStructuralEquatable, global::System.IComparable<LMS2xxSwitchOperatingMode>, global::System.IComparable, global::System.Collections.IStructuralComparable {
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly LMS2xxSwitchOperatingMode _unique_InstallationMode = new _InstallationMode();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal LMS2xxSwitchOperatingMode() { }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()][global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static LMS2xxSwitchOperatingMode InstallationMode {
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      get { return LMS2xxSwitchOperatingMode._unique_InstallationMode; }
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()][global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsInstallationMode {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get { return this is _InstallationMode; }
    }
    [global::System.Serializable()][global::System.Runtime.CompilerServices.SpecialNameAttribute()][global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(MonitoringModeDebugView))][global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    public class MonitoringMode : LMS2xxSwitchOperatingMode {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly LMS2xxMonitoringMode item;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal MonitoringMode(LMS2xxMonitoringMode item) {
        this.item = item;
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()][global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
      public LMS2xxMonitoringMode Item {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get { return this.item; }
      }
    }
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    public static LMS2xxSwitchOperatingMode NewMonitoringMode(LMS2xxMonitoringMode item) { return new MonitoringMode(item); }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()][global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsMonitoringMode {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get { return this is MonitoringMode; }
    }
    [global::System.Serializable()][global::System.Runtime.CompilerServices.SpecialNameAttribute()][global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(SetDataRateDebugView))][global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    public class SetDataRate : LMS2xxSwitchOperatingMode {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly LMS2xxDataRate item;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal SetDataRate(LMS2xxDataRate item) {
        this.item = item;
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()][global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
      public LMS2xxDataRate Item {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get { return this.item; }
      }
    }
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
    public static LMS2xxSwitchOperatingMode NewSetDataRate(LMS2xxDataRate item) { return new SetDataRate(item); }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()][global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsSetDataRate {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get { return this is SetDataRate; }
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()][global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int Tag {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get {
        return this is SetDataRate ? 2
            : this is MonitoringMode ? 1
            : 0;
      }
    }
    [global::System.Runtime.CompilerServices.SpecialNameAttribute()][global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal object __DebugDisplay()
      { return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<LMS2xxSwitchOperatingMode, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<LMS2xxSwitchOperatingMode, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this); }
    
    /// <summary>
    /// Uses the same structured %A printing as the debugger display but with a plainer format
    /// string.
    /// </summary>
    public override string ToString()
      { return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<LMS2xxSwitchOperatingMode, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<LMS2xxSwitchOperatingMode, string>, global::Microsoft.FSharp.Core.Unit, string, string, LMS2xxSwitchOperatingMode>("%+A")).Invoke(this); }
    
    /// <summary>
    /// Orders by case first. Across cases the result is the tag difference: SetDataRate against
    /// InstallationMode gives 2 - 0 = 2 and the reverse gives -2, so callers should rely only on
    /// the sign. Within a case the payloads are compared with FSharp.Core's generic comparer, two
    /// installation values compare as 0, and a null argument makes this value sort after it (1).
    /// </summary>
    public int CompareTo(LMS2xxSwitchOperatingMode obj) {
      if (this == null) return obj == null ? 0 : -1;
      if (obj == null) return 1;
      int thisTag = this.Tag;
      int objTag = obj.Tag;
      if (thisTag != objTag) return thisTag - objTag;
      if (this is MonitoringMode) return ((MonitoringMode)this).item.CompareTo((object)((MonitoringMode)obj).item, LanguagePrimitives.GenericComparer);
      if (this is SetDataRate) return ((SetDataRate)this).item.CompareTo((object)((SetDataRate)obj).item, LanguagePrimitives.GenericComparer);
      return 0;
    }
    [global::System.Serializable()][global::System.Runtime.CompilerServices.SpecialNameAttribute()][global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(InstallationModeDebugView))][global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    internal class _InstallationMode : LMS2xxSwitchOperatingMode {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal _InstallationMode() { }
    }
    [global::System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal class InstallationModeDebugView {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal _InstallationMode _obj;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public InstallationModeDebugView(_InstallationMode obj) {
        this._obj = obj;
      }
    }
    /// <summary>
    /// Same ordering as the typed overload, but the caller's comparer is passed down to the payload
    /// comparison. The cast throws InvalidCastException when obj is some other type; null passes
    /// the cast and yields 1.
    /// </summary>
    public int CompareTo(object obj, global::System.Collections.IComparer comp) {
      var tupledArg = (LMS2xxSwitchOperatingMode)obj;
      if (this == null) return tupledArg == null ? 0 : -1;
      if (tupledArg == null) return 1;
      int thisTag = this.Tag;
      int objTag = tupledArg.Tag;
      if (thisTag != objTag) return thisTag - objTag;
      if (this is MonitoringMode) return ((MonitoringMode)this).item.CompareTo((object)((MonitoringMode)tupledArg).item, comp);
      if (this is SetDataRate) return ((SetDataRate)this).item.CompareTo((object)((SetDataRate)tupledArg).item, comp);
      return 0;
    }
    /// <summary>
    /// Non-generic IComparable entry point; a foreign type throws InvalidCastException at the cast,
    /// while null goes through and returns 1.
    /// </summary>
    public int CompareTo(object obj)
      { return this.CompareTo((LMS2xxSwitchOperatingMode)obj); }
    
    /// <summary>
    /// Mixes the payload hash with a term from the case number: for MonitoringMode (1 &lt;&lt; 6) +
    /// (1 &gt;&gt; 2) = 64, for SetDataRate (2 &lt;&lt; 6) + (2 &gt;&gt; 2) = 128, each added to
    /// the payload hash and the fixed constant. The installation case hashes to its Tag, 0. The
    /// comparer is handed to the payload so hashing follows the same rules as the matching Equals
    /// overload.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
      if (this == null) return 0;
      if (this is MonitoringMode) {
        int hash = 1;
        return -1640531527 + (((MonitoringMode)this).item.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
      }
      if (this is SetDataRate) {
        int hash = 2;
        return -1640531527 + (((SetDataRate)this).item.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
      }
      return this.Tag;
    }
    
    /// <summary>
    /// Sealed so the case types cannot override it; hashes the payload with FSharp.Core's generic
    /// equality comparer.
    /// </summary>
    public sealed override int GetHashCode()
      { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
    
    /// <summary>
    /// Structural equality: false for null or a non-union object, false across cases, otherwise
    /// payload equality through comp. Two installation values are always equal, whatever their
    /// instances.
    /// </summary>
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
      if (this == null) return obj == null;
      var tupledArg = obj as LMS2xxSwitchOperatingMode;
      if (tupledArg == null) return false;
      if (this.Tag != tupledArg.Tag) return false;
      if (this is MonitoringMode) return ((MonitoringMode)this).item.Equals((object)((MonitoringMode)tupledArg).item, comp);
      if (this is SetDataRate) return ((SetDataRate)this).item.Equals((object)((SetDataRate)tupledArg).item, comp);
      return true;
    }
    /// <summary>
    /// Typed equality with the same case-then-payload order, but using the payload's own Equals
    /// instead of a supplied comparer.
    /// </summary>
    public bool Equals(LMS2xxSwitchOperatingMode obj) {
      if (this == null) return obj == null;
      if (obj == null) return false;
      if (this.Tag != obj.Tag) return false;
      if (this is MonitoringMode) return ((MonitoringMode)this).item.Equals(((MonitoringMode)obj).item);
      if (this is SetDataRate) return ((SetDataRate)this).item.Equals(((SetDataRate)obj).item);
      return true;
    }
    
    /// <summary>
    /// Sealed; filters out null and objects of other types, then defers to the typed overload.
    /// </summary>
    public sealed override bool Equals(object obj) {
      var tupledArg = obj as LMS2xxSwitchOperatingMode;
      return (object)tupledArg == null ? false : this.Equals(tupledArg);
    }
    [global::System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal class MonitoringModeDebugView {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal MonitoringMode _obj;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public MonitoringModeDebugView(MonitoringMode obj) {
        this._obj = obj;
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()][global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
      public LMS2xxMonitoringMode Item {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get { return this._obj.item; }
      }
    }
    [global::System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal class SetDataRateDebugView {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal SetDataRate _obj;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public SetDataRateDebugView(SetDataRate obj) {
        this._obj = obj;
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()][global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
      public LMS2xxDataRate Item {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get { return this._obj.item; }
      }
    }
  }
}
