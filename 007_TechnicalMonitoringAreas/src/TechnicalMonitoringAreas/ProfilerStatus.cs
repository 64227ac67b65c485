/*
 * Represents whether a profiler is running or stopped as a two-state value identified solely by an
 * integer tag: 0 for Running and 1 for Stopped. Callers get the shared instances through Running
 * and Stopped and test them with IsRunning, IsStopped or Tag. Equality, hashing and ordering all
 * look only at the tag, so any two instances with the same tag behave as the same value, and
 * Running sorts before Stopped. Text for ToString and the debugger display comes from F#
 * structured printf formatting.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using PointsLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TechnicalMonitoringAreas
{
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
    internal sealed class ProfilerStatus : IEquatable<ProfilerStatus>, IStructuralEquatable, IComparable<ProfilerStatus>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ProfilerStatus _unique_Running = new ProfilerStatus(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ProfilerStatus _unique_Stopped = new ProfilerStatus(1);

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static ProfilerStatus Running
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                return _unique_Running;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsRunning
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 0;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static ProfilerStatus Stopped
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get
            {
                return _unique_Stopped;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsStopped
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 1;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return _tag;
            }
        }

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ProfilerStatus, string>>(new PrintfFormat<FSharpFunc<ProfilerStatus, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        [DebuggerNonUserCode]
        internal ProfilerStatus(int _tag)
        {
            this._tag = _tag;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ProfilerStatus, string>>(new PrintfFormat<FSharpFunc<ProfilerStatus, string>, Unit, string, string, ProfilerStatus>("%+A")).Invoke(this);
        }

        public int CompareTo(ProfilerStatus obj)
        {
            int result;
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = _tag;
                    int tag2 = obj._tag;
                    // Orders by tag difference. Running.CompareTo(Stopped) gives 0 - 1 = -1, the
                    // reverse gives 1 - 0 = 1, and equal tags give 0.
                    result = ((tag == tag2) ? 0 : (tag - tag2));
                    return result;
                }
                // Any non-null instance sorts after null.
                result = 1;
                return result;
            }
            if (obj != null)
            {
                result = -1;
                return result;
            }
            result = 0;
            return result;
        }

        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException when obj is some other type. A null obj casts
            // to null, so a non-null receiver returns 1.
            return CompareTo((ProfilerStatus)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            // Gives the same ordering as CompareTo(ProfilerStatus). The comparer is never
            // consulted, and the same cast rule applies to other types.
            ProfilerStatus profilerStatus = (ProfilerStatus)obj;
            int result;
            if (this != null)
            {
                if ((ProfilerStatus)obj != null)
                {
                    int tag = _tag;
                    int tag2 = profilerStatus._tag;
                    result = ((tag == tag2) ? 0 : (tag - tag2));
                    return result;
                }
                result = 1;
                return result;
            }
            if ((ProfilerStatus)obj != null)
            {
                result = -1;
                return result;
            }
            result = 0;
            return result;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // The hash is the tag itself (Running 0, Stopped 1), and comp is ignored, which keeps
            // the hash consistent with tag-based equality.
            return (this != null) ? _tag : 0;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            bool result;
            if (this != null)
            {
                ProfilerStatus profilerStatus = obj as ProfilerStatus;
                if (profilerStatus != null)
                {
                    int tag = _tag;
                    int tag2 = profilerStatus._tag;
                    // Two objects are equal exactly when their tags match, so two distinct objects
                    // with tag 1 are equal.
                    result = (tag == tag2);
                    return result;
                }
                // A null or non-ProfilerStatus argument is unequal.
                result = false;
                return result;
            }
            result = (obj == null);
            return result;
        }

        public bool Equals(ProfilerStatus obj)
        {
            bool result;
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = _tag;
                    int tag2 = obj._tag;
                    result = (tag == tag2);
                    return result;
                }
                result = false;
                return result;
            }
            result = (obj == null);
            return result;
        }

        public sealed override bool Equals(object obj)
        {
            ProfilerStatus profilerStatus = obj as ProfilerStatus;
            // Non-ProfilerStatus arguments, including null, fall through to Equals(obj, null),
            // which returns false for them without using the comparer.
            return (profilerStatus != null) ? Equals(profilerStatus) : Equals(obj, null);
        }
    }
}
