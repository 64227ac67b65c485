/*
 * Holds a scan data configuration as one of two cases, one per scanner family (LMS1xx and LMS5xx).
 * Each case carries the same eight settings: a data channel, several SICKBool flags, an encoder
 * setting and a ushort output rate. The class gives these values structural ordering, equality and
 * hashing, so two configurations are compared setting by setting and not by reference. The case is
 * read from the runtime type and exposed as Tag (0 for LMS1xx, 1 for LMS5xx). Ordering checks tags
 * first and then fields in a fixed order, and equality and hashing visit the same fields. Small
 * function wrappers at the end take string arguments one at a time, and each Invoke wraps the
 * partly applied result so the next string can be applied.
 */
using System;
using System.Collections.Generic;

namespace ScannerControl.SICK
{
    #region SICK TELEGRAM DATA
    #region SICK scan data

    public static partial class SICKScannerTelegramData
    {
        [System.Serializable]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public abstract partial class ScanDataCfg : System.IEquatable<ScanDataCfg>, System.Collections.IStructuralEquatable, System.IComparable<ScanDataCfg>, System.IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Factory for the LMS1xx case, whose Tag is 0. The arguments pass in order to the
            /// nested case's constructor. CompareTo, Equals and GetHashCode below all read these
            /// same eight fields by name, so adding or removing a setting means updating every one
            /// of those methods, or two configurations that differ only in the new setting would
            /// compare and hash as equal. The parameter name positionValaue matches the field name
            /// used throughout, so keep both spellings in step.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
            public static ScanDataCfg NewLMS1xx_ScanDataCfg(LMS1xxDataChannel dataChannel, SICKBool remission, LMSEncoder encoder, SICKBool positionValaue, SICKBool deviceName, SICKBool comment, SICKBool time, ushort outputRate) { return new ScanDataCfg.LMS1xx_ScanDataCfg(dataChannel, remission, encoder, positionValaue, deviceName, comment, time, outputRate); }
            /// <summary>
            /// True only when the runtime type is the nested LMS1xx case. It is a plain type test,
            /// and it is hidden from the debugger's member list.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsLMS1xx_ScanDataCfg { [System.Diagnostics.DebuggerNonUserCodeAttribute] get { return this is ScanDataCfg.LMS1xx_ScanDataCfg; } }
            /// <summary>
            /// Factory for the LMS5xx case, whose Tag is 1. The parameter list matches the LMS1xx
            /// factory except that the data channel is an LMS5xxDataChannel, so a configuration
            /// built for one family cannot carry the other family's channel type.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
            public static ScanDataCfg NewLMS5xx_ScanDataCfg(LMS5xxDataChannel dataChannel, SICKBool remission, LMSEncoder encoder, SICKBool positionValaue, SICKBool deviceName, SICKBool comment, SICKBool time, ushort outputRate) { return new ScanDataCfg.LMS5xx_ScanDataCfg(dataChannel, remission, encoder, positionValaue, deviceName, comment, time, outputRate); }
            /// <summary>
            /// True only when the runtime type is the nested LMS5xx case. This is the same type
            /// test that Tag and the comparison methods use to tell the cases apart.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsLMS5xx_ScanDataCfg { [System.Diagnostics.DebuggerNonUserCodeAttribute] get { return this is ScanDataCfg.LMS5xx_ScanDataCfg; } }
            /// <summary>
            /// Any instance that is not the LMS5xx case reads as 0, and the comparison and hashing
            /// code below then treats it as LMS1xx and casts it to that type. Tag is what decides
            /// ordering across cases, so renumbering it would change how mixed lists sort.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int Tag { [System.Diagnostics.DebuggerNonUserCodeAttribute] get { return (this is ScanDataCfg.LMS5xx_ScanDataCfg) ? (1) : (0); } }
            /// <summary>
            /// The base class is abstract and its constructor is internal, so code outside this
            /// assembly cannot add new cases. Instances are meant to come from the two New
            /// factories.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ScanDataCfg() { }
            /// <summary>
            /// Called by the DebuggerDisplay attribute on the class; its nq flag shows the returned
            /// text without quotes. The text comes from FSharp.Core printf-style structured
            /// formatting with the "%+0.8A" format, applied to this value.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal object __DebugDisplay() { return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<ScanDataCfg, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<ScanDataCfg, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this); }
            /// <summary>
            /// Uses FSharp.Core structured "%+A" formatting, which prints the case and its field
            /// values and not the type name alone. Logs or UI that print a configuration therefore
            /// show every setting.
            /// </summary>
            public override string ToString() { return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<ScanDataCfg, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<ScanDataCfg, string>, Microsoft.FSharp.Core.Unit, string, string, ScanDataCfg>("%+A")).Invoke(this); }
            /// <summary>
            /// Orders this configuration against obj. A null sorts before any non-null value.
            /// Different cases are ordered by Tag, so LMS1xx comes before LMS5xx. Within the same
            /// case the fields are compared in a fixed order (dataChannel, remission, encoder,
            /// positionValaue, deviceName, comment, time, outputRate), and the first non-zero
            /// result is returned unchanged. Every field comparison uses FSharp.Core's
            /// GenericComparer.
            /// </summary>
            public int CompareTo(ScanDataCfg obj)
            {
                // Null handling follows the three outer branches: both present compares contents,
                // only obj null gives 1, only this null gives -1, and both null gives 0.
                if ((this != null))
                {
                    if ((obj != null))
                    {
                        // Tags are recomputed inline with the same rule as the Tag property: 1 for
                        // LMS5xx, otherwise 0.
                        int tag1 = (this is ScanDataCfg.LMS5xx_ScanDataCfg) ? (1) : (0);
                        int tag2 = (obj is ScanDataCfg.LMS5xx_ScanDataCfg) ? (1) : (0);
                        // Field-by-field comparison only runs when both sides are the same case.
                        // Otherwise the result is just the tag difference further down.
                        if ((tag1 == tag2))
                        {
                            // LMS1xx branch. Equal tags mean obj is not LMS5xx either, so both
                            // sides are cast to the LMS1xx case.
                            if ((this is ScanDataCfg.LMS1xx_ScanDataCfg))
                            {
                                // x holds the argument and y holds this. Each comparison is
                                // written y-against-x, so a negative result means this sorts
                                // before obj.
                                var x = ((ScanDataCfg.LMS1xx_ScanDataCfg)obj);
                                var y = ((ScanDataCfg.LMS1xx_ScanDataCfg)(ScanDataCfg)this);
                                // FSharp.Core's generic comparer is handed to each field's
                                // structural CompareTo. The field types then order their own
                                // contents with it and not by reference.
                                var _unitVar = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                // dataChannel is the most significant key. Two configurations on
                                // different channels are ordered by channel alone, whatever their
                                // other settings.
                                int num = y.dataChannel.CompareTo(x.dataChannel, _unitVar);
                                // Negative and positive results are returned as they are, and only
                                // 0 falls through to the next field. The same pattern repeats for
                                // every field below.
                                if ((num < 0))
                                {
                                    return num;
                                }
                                else
                                {
                                    if ((num > 0))
                                    {
                                        return num;
                                    }
                                    else
                                    {
                                        var _unitVar1 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                        // remission is the second key and is compared only when
                                        // the data channels are equal. The field is cast to
                                        // SICKBool and compared structurally like the others.
                                        int num1 = ((SICKBool)(y.remission)).CompareTo(x.remission, _unitVar1);
                                        if ((num1 < 0))
                                        {
                                            return num1;
                                        }
                                        else
                                        {
                                            if ((num1 > 0))
                                            {
                                                return num1;
                                            }
                                            else
                                            {
                                                var _unitVar2 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                                // encoder is the third key, reached only when
                                                // dataChannel and remission are both equal.
                                                int num2 = y.encoder.CompareTo(x.encoder, _unitVar2);
                                                if ((num2 < 0))
                                                {
                                                    return num2;
                                                }
                                                else
                                                {
                                                    if ((num2 > 0))
                                                    {
                                                        return num2;
                                                    }
                                                    else
                                                    {
                                                        var _unitVar3 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                                        // positionValaue is the fourth key.
                                                        int num3 = ((SICKBool)(y.positionValaue)).CompareTo(x.positionValaue, _unitVar3);
                                                        if ((num3 < 0))
                                                        {
                                                            return num3;
                                                        }
                                                        else
                                                        {
                                                            if ((num3 > 0))
                                                            {
                                                                return num3;
                                                            }
                                                            else
                                                            {
                                                                var _unitVar4 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                                                // deviceName is the fifth key, and like the other
                                                                // SICKBool flags it is compared through the generic
                                                                // comparer.
                                                                int num4 = ((SICKBool)(y.deviceName)).CompareTo(x.deviceName, _unitVar4);
                                                                if ((num4 < 0))
                                                                {
                                                                    return num4;
                                                                }
                                                                else
                                                                {
                                                                    if ((num4 > 0))
                                                                    {
                                                                        return num4;
                                                                    }
                                                                    else
                                                                    {
                                                                        var _unitVar5 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                                                        // comment is the sixth key.
                                                                        int num5 = ((SICKBool)(y.comment)).CompareTo(x.comment, _unitVar5);
                                                                        if ((num5 < 0))
                                                                        {
                                                                            return num5;
                                                                        }
                                                                        else
                                                                        {
                                                                            if ((num5 > 0))
                                                                            {
                                                                                return num5;
                                                                            }
                                                                            else
                                                                            {
                                                                                var _unitVar6 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                                                                // time is the last SICKBool flag compared. If it is
                                                                                // also equal, the ordering falls to outputRate.
                                                                                int num6 = ((SICKBool)(y.time)).CompareTo(x.time, _unitVar6);
                                                                                if ((num6 < 0))
                                                                                {
                                                                                    return num6;
                                                                                }
                                                                                else
                                                                                {
                                                                                    if ((num6 > 0))
                                                                                    {
                                                                                        return num6;
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        // outputRate is the final key and is compared as a
                                                                                        // plain number, not through the comparer. For
                                                                                        // example, 10 against 25 gives -1, 25 against 10
                                                                                        // gives 1, and 25 against 25 gives 0.
                                                                                        ushort y0 = y.outputRate;
                                                                                        ushort x0 = x.outputRate;
                                                                                        if ((y0 < x0))
                                                                                        {
                                                                                            return -1;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            // The result is normalised to exactly -1, 0 or 1
                                                                                            // here, while earlier fields may return any
                                                                                            // sign-carrying value from their own CompareTo.
                                                                                            return (y0 > x0) ? (1) : (0);
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // LMS5xx branch. It is reached when both tags are 1 and mirrors
                                // the LMS1xx branch with the same key order: x1 is the argument
                                // and y1 is this.
                                var x1 = ((ScanDataCfg.LMS5xx_ScanDataCfg)obj);
                                var y1 = ((ScanDataCfg.LMS5xx_ScanDataCfg)(ScanDataCfg)this);
                                var _unitVar8 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                // The LMS5xx data channel type is compared first here, just as the
                                // LMS1xx channel is in the other branch.
                                int num7 = y1.dataChannel.CompareTo(x1.dataChannel, _unitVar8);
                                if ((num7 < 0))
                                {
                                    return num7;
                                }
                                else
                                {
                                    if ((num7 > 0))
                                    {
                                        return num7;
                                    }
                                    else
                                    {
                                        var _unitVar9 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                        // remission is the second key in the LMS5xx branch.
                                        int num8 = ((SICKBool)(y1.remission)).CompareTo(x1.remission, _unitVar9);
                                        if ((num8 < 0))
                                        {
                                            return num8;
                                        }
                                        else
                                        {
                                            if ((num8 > 0))
                                            {
                                                return num8;
                                            }
                                            else
                                            {
                                                var _unitVar10 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                                // encoder is the third key.
                                                int num9 = y1.encoder.CompareTo(x1.encoder, _unitVar10);
                                                if ((num9 < 0))
                                                {
                                                    return num9;
                                                }
                                                else
                                                {
                                                    if ((num9 > 0))
                                                    {
                                                        return num9;
                                                    }
                                                    else
                                                    {
                                                        var _unitVar11 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                                        // positionValaue is the fourth key.
                                                        int num10 = ((SICKBool)(y1.positionValaue)).CompareTo(x1.positionValaue, _unitVar11);
                                                        if ((num10 < 0))
                                                        {
                                                            return num10;
                                                        }
                                                        else
                                                        {
                                                            if ((num10 > 0))
                                                            {
                                                                return num10;
                                                            }
                                                            else
                                                            {
                                                                var _unitVar12 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                                                // deviceName is the fifth key.
                                                                int num11 = ((SICKBool)(y1.deviceName)).CompareTo(x1.deviceName, _unitVar12);
                                                                if ((num11 < 0))
                                                                {
                                                                    return num11;
                                                                }
                                                                else
                                                                {
                                                                    if ((num11 > 0))
                                                                    {
                                                                        return num11;
                                                                    }
                                                                    else
                                                                    {
                                                                        var _unitVar13 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                                                        // comment is the sixth key.
                                                                        int num12 = ((SICKBool)(y1.comment)).CompareTo(x1.comment, _unitVar13);
                                                                        if ((num12 < 0))
                                                                        {
                                                                            return num12;
                                                                        }
                                                                        else
                                                                        {
                                                                            if ((num12 > 0))
                                                                            {
                                                                                return num12;
                                                                            }
                                                                            else
                                                                            {
                                                                                var _unitVar14 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                                                                // time is the seventh key.
                                                                                int num13 = ((SICKBool)(y1.time)).CompareTo(x1.time, _unitVar14);
                                                                                if ((num13 < 0))
                                                                                {
                                                                                    return num13;
                                                                                }
                                                                                else
                                                                                {
                                                                                    if ((num13 > 0))
                                                                                    {
                                                                                        return num13;
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        // outputRate is compared numerically last. Two
                                                                                        // LMS5xx configurations with all flags equal and
                                                                                        // rates 50 and 25 give 1.
                                                                                        ushort y2 = y1.outputRate;
                                                                                        ushort x2 = x1.outputRate;
                                                                                        if ((y2 < x2))
                                                                                        {
                                                                                            return -1;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            return (y2 > x2) ? (1) : (0);
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The tags differ here, so the result is never 0. With this as LMS1xx
                            // (0) and obj as LMS5xx (1) it gives 0 - 1 = -1, and the reverse gives
                            // 1, so every LMS1xx configuration sorts before every LMS5xx one.
                            return tag1 - tag2;
                        }
                    }
                    else
                    {
                        // A null argument sorts first, so a non-null this compares as greater.
                        return 1;
                    }
                }
                else if ((obj != null))
                {
                    // Only this is null and obj is not, giving -1.
                    return -1;
                }
                else
                {
                    // Both sides are null, so they count as equal.
                    return 0;
                }
            }

            /// <summary>
            /// The argument is cast directly, so an object of any other type throws
            /// InvalidCastException and is not ranked. A null argument casts to a null ScanDataCfg
            /// and gives 1 through the null branch of the typed overload.
            /// </summary>
            public int CompareTo(object obj) { return CompareTo((ScanDataCfg)obj); }
            /// <summary>
            /// Same ordering as the typed CompareTo, but each field comparison uses the comparer
            /// supplied by the caller instead of GenericComparer. A custom comparer therefore
            /// changes how nested field values are ordered, while the tag step and the outputRate
            /// step ignore it. Any type other than ScanDataCfg throws at the cast.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                // y is the argument after the direct cast, so here y names obj and not this, the
                // opposite of the typed overload.
                var y = (ScanDataCfg)obj;
                if ((this != null))
                {
                    if (((ScanDataCfg)obj != null))
                    {
                        // Case tags again use 1 for LMS5xx and 0 otherwise.
                        int tag1 = (this is ScanDataCfg.LMS5xx_ScanDataCfg) ? (1) : (0);
                        int tag2 = (y is ScanDataCfg.LMS5xx_ScanDataCfg) ? (1) : (0);
                        // Fields are compared only when both sides are the same case. Different
                        // cases go to the tag subtraction below.
                        if ((tag1 == tag2))
                        {
                            if ((this is ScanDataCfg.LMS1xx_ScanDataCfg))
                            {
                                // y1 is this, cast to the LMS1xx case. Each field below is
                                // compared this-against-argument, so a negative result still means
                                // this sorts first.
                                var y1 = ((ScanDataCfg.LMS1xx_ScanDataCfg)(ScanDataCfg)this);
                                // dataChannel comes first and is compared with the caller's
                                // comparer.
                                var _unitVar = y1.dataChannel.CompareTo(((ScanDataCfg.LMS1xx_ScanDataCfg)y).dataChannel, comp);
                                if ((_unitVar < 0))
                                {
                                    return _unitVar;
                                }
                                else
                                {
                                    if ((_unitVar > 0))
                                    {
                                        return _unitVar;
                                    }
                                    else
                                    {
                                        // remission is the second key, again using the caller's
                                        // comparer.
                                        var _unitVar1 = ((SICKBool)(y1.remission)).CompareTo(((ScanDataCfg.LMS1xx_ScanDataCfg)y).remission, comp);
                                        if ((_unitVar1 < 0))
                                        {
                                            return _unitVar1;
                                        }
                                        else
                                        {
                                            if ((_unitVar1 > 0))
                                            {
                                                return _unitVar1;
                                            }
                                            else
                                            {
                                                // encoder is the third key.
                                                var _unitVar2 = y1.encoder.CompareTo(((ScanDataCfg.LMS1xx_ScanDataCfg)y).encoder, comp);
                                                if ((_unitVar2 < 0))
                                                {
                                                    return _unitVar2;
                                                }
                                                else
                                                {
                                                    if ((_unitVar2 > 0))
                                                    {
                                                        return _unitVar2;
                                                    }
                                                    else
                                                    {
                                                        // positionValaue is the fourth key.
                                                        var _unitVar3 = ((SICKBool)(y1.positionValaue)).CompareTo(((ScanDataCfg.LMS1xx_ScanDataCfg)y).positionValaue, comp);
                                                        if ((_unitVar3 < 0))
                                                        {
                                                            return _unitVar3;
                                                        }
                                                        else
                                                        {
                                                            if ((_unitVar3 > 0))
                                                            {
                                                                return _unitVar3;
                                                            }
                                                            else
                                                            {
                                                                // deviceName is the fifth key.
                                                                var _unitVar4 = ((SICKBool)(y1.deviceName)).CompareTo(((ScanDataCfg.LMS1xx_ScanDataCfg)y).deviceName, comp);
                                                                if ((_unitVar4 < 0))
                                                                {
                                                                    return _unitVar4;
                                                                }
                                                                else
                                                                {
                                                                    if ((_unitVar4 > 0))
                                                                    {
                                                                        return _unitVar4;
                                                                    }
                                                                    else
                                                                    {
                                                                        // comment is the sixth key.
                                                                        var _unitVar5 = ((SICKBool)(y1.comment)).CompareTo(((ScanDataCfg.LMS1xx_ScanDataCfg)y).comment, comp);
                                                                        if ((_unitVar5 < 0))
                                                                        {
                                                                            return _unitVar5;
                                                                        }
                                                                        else
                                                                        {
                                                                            if ((_unitVar5 > 0))
                                                                            {
                                                                                return _unitVar5;
                                                                            }
                                                                            else
                                                                            {
                                                                                // time is the last flag compared with the caller's
                                                                                // comparer.
                                                                                var _unitVar6 = ((SICKBool)(y1.time)).CompareTo(((ScanDataCfg.LMS1xx_ScanDataCfg)y).time, comp);
                                                                                if ((_unitVar6 < 0))
                                                                                {
                                                                                    return _unitVar6;
                                                                                }
                                                                                else
                                                                                {
                                                                                    if ((_unitVar6 > 0))
                                                                                    {
                                                                                        return _unitVar6;
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        // outputRate is compared directly as a ushort, so
                                                                                        // the supplied comparer has no effect on this last
                                                                                        // key.
                                                                                        ushort y0 = y1.outputRate;
                                                                                        ushort x = ((ScanDataCfg.LMS1xx_ScanDataCfg)y).outputRate;
                                                                                        if ((y0 < x))
                                                                                        {
                                                                                            return -1;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            // The result is reduced to -1, 0 or 1, as in the
                                                                                            // typed overload.
                                                                                            return (y0 > x) ? (1) : (0);
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // In the LMS5xx branch x1 is this. The names are swapped against
                                // the LMS1xx branch, but the direction is the same: this is
                                // compared against the argument.
                                var x1 = ((ScanDataCfg.LMS5xx_ScanDataCfg)(ScanDataCfg)this);
                                // dataChannel comes first for LMS5xx too, using the caller's
                                // comparer.
                                var _unitVar = x1.dataChannel.CompareTo(((ScanDataCfg.LMS5xx_ScanDataCfg)y).dataChannel, comp);
                                if ((_unitVar < 0))
                                {
                                    return _unitVar;
                                }
                                else
                                {
                                    if ((_unitVar > 0))
                                    {
                                        return _unitVar;
                                    }
                                    else
                                    {
                                        // remission is the second key.
                                        var _unitVar1 = ((SICKBool)(x1.remission)).CompareTo(((ScanDataCfg.LMS5xx_ScanDataCfg)y).remission, comp);
                                        if ((_unitVar1 < 0))
                                        {
                                            return _unitVar1;
                                        }
                                        else
                                        {
                                            if ((_unitVar1 > 0))
                                            {
                                                return _unitVar1;
                                            }
                                            else
                                            {
                                                // encoder is the third key.
                                                var _unitVar2 = x1.encoder.CompareTo(((ScanDataCfg.LMS5xx_ScanDataCfg)y).encoder, comp);
                                                if ((_unitVar2 < 0))
                                                {
                                                    return _unitVar2;
                                                }
                                                else
                                                {
                                                    if ((_unitVar2 > 0))
                                                    {
                                                        return _unitVar2;
                                                    }
                                                    else
                                                    {
                                                        // positionValaue is the fourth key.
                                                        var _unitVar3 = ((SICKBool)(x1.positionValaue)).CompareTo(((ScanDataCfg.LMS5xx_ScanDataCfg)y).positionValaue, comp);
                                                        if ((_unitVar3 < 0))
                                                        {
                                                            return _unitVar3;
                                                        }
                                                        else
                                                        {
                                                            if ((_unitVar3 > 0))
                                                            {
                                                                return _unitVar3;
                                                            }
                                                            else
                                                            {
                                                                // deviceName is the fifth key.
                                                                var _unitVar4 = ((SICKBool)(x1.deviceName)).CompareTo(((ScanDataCfg.LMS5xx_ScanDataCfg)y).deviceName, comp);
                                                                if ((_unitVar4 < 0))
                                                                {
                                                                    return _unitVar4;
                                                                }
                                                                else
                                                                {
                                                                    if ((_unitVar4 > 0))
                                                                    {
                                                                        return _unitVar4;
                                                                    }
                                                                    else
                                                                    {
                                                                        // comment is the sixth key.
                                                                        var _unitVar5 = ((SICKBool)(x1.comment)).CompareTo(((ScanDataCfg.LMS5xx_ScanDataCfg)y).comment, comp);
                                                                        if ((_unitVar5 < 0))
                                                                        {
                                                                            return _unitVar5;
                                                                        }
                                                                        else
                                                                        {
                                                                            if ((_unitVar5 > 0))
                                                                            {
                                                                                return _unitVar5;
                                                                            }
                                                                            else
                                                                            {
                                                                                // time is the seventh key.
                                                                                var _unitVar6 = ((SICKBool)(x1.time)).CompareTo(((ScanDataCfg.LMS5xx_ScanDataCfg)y).time, comp);
                                                                                if ((_unitVar6 < 0))
                                                                                {
                                                                                    return _unitVar6;
                                                                                }
                                                                                else
                                                                                {
                                                                                    if ((_unitVar6 > 0))
                                                                                    {
                                                                                        return _unitVar6;
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        // outputRate comes last and is compared numerically
                                                                                        // without the comparer.
                                                                                        ushort y0 = x1.outputRate;
                                                                                        ushort x = ((ScanDataCfg.LMS5xx_ScanDataCfg)y).outputRate;
                                                                                        if ((y0 < x))
                                                                                        {
                                                                                            return -1;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            return (y0 > x) ? (1) : (0);
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Different cases give the tag difference, -1 or 1, so LMS1xx sorts
                            // first here too.
                            return tag1 - tag2;
                        }
                    }
                    else
                    {
                        // A non-null this against a null argument gives 1.
                        return 1;
                    }
                }
                else if (((ScanDataCfg)obj != null))
                {
                    // Only this is null, giving -1.
                    return -1;
                }
                else
                {
                    // Both sides are null, giving 0.
                    return 0;
                }
            }

            /// <summary>
            /// Builds the hash by folding fields from outputRate up to dataChannel, the reverse of
            /// the comparison order. Each step computes the fixed constant plus the next field's
            /// hash plus (previous &lt;&lt; 6) plus (previous &gt;&gt; 2). The seed is the case
            /// tag, so identical settings in the two cases give different hashes. Field hashes come
            /// from the supplied equality comparer, so the hash agrees with Equals only when both
            /// use the same comparer.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if ((this != null))
                {
                    // num starts as the case tag and is fed into the first mixing step.
                    int num = 0;
                    if ((this is ScanDataCfg.LMS1xx_ScanDataCfg))
                    {
                        var x = ((ScanDataCfg.LMS1xx_ScanDataCfg)(ScanDataCfg)this);
                        // The seed is 0 for LMS1xx, so the shift terms are 0 and the first step
                        // gives the constant plus outputRate. For example, outputRate 25 gives
                        // -1640531527 + 25 = -1640531502.
                        num = 0;
                        // outputRate widens from ushort to int and is added as its own value, not
                        // hashed. Rates that differ by one therefore start one apart before the
                        // later mixing.
                        int i = -1640531527 + x.outputRate + ((num << 6) + (num >> 2));
                        // From here on each step folds in the previous result: the left shift by 6
                        // spreads its bits upward, and the right shift by 2 on int keeps the sign.
                        // The order of fields matters, so swapping two flag values usually changes
                        // the hash.
                        int i0 = -1640531527 + x.time.GetHashCode(comp) + ((i << 6) + (i >> 2));
                        int i1 = -1640531527 + x.comment.GetHashCode(comp) + ((i0 << 6) + (i0 >> 2));
                        int i2 = -1640531527 + x.deviceName.GetHashCode(comp) + ((i1 << 6) + (i1 >> 2));
                        int i3 = -1640531527 + x.positionValaue.GetHashCode(comp) + ((i2 << 6) + (i2 >> 2));
                        int i4 = -1640531527 + x.encoder.GetHashCode(comp) + ((i3 << 6) + (i3 >> 2));
                        int i5 = -1640531527 + x.remission.GetHashCode(comp) + ((i4 << 6) + (i4 >> 2));
                        // dataChannel is mixed last, and its hash influences the final value most
                        // directly.
                        int i6 = -1640531527 + x.dataChannel.GetHashCode(comp) + ((i5 << 6) + (i5 >> 2));
                        // The fully mixed value after all eight fields is the hash of the LMS1xx
                        // case.
                        return i6;
                    }
                    else
                    {
                        // The LMS5xx case uses the same fields and the same order as the LMS1xx
                        // branch.
                        var x = ((ScanDataCfg.LMS5xx_ScanDataCfg)(ScanDataCfg)this);
                        // The seed is 1 for LMS5xx: (1 << 6) + (1 >> 2) = 64 + 0 = 64. With
                        // outputRate 25 the first step gives -1640531527 + 25 + 64 = -1640531438,
                        // which differs from the LMS1xx start of -1640531502.
                        num = 1;
                        int i = -1640531527 + x.outputRate + ((num << 6) + (num >> 2));
                        // The same fold continues through time, comment, deviceName,
                        // positionValaue, encoder and remission.
                        int i0 = -1640531527 + x.time.GetHashCode(comp) + ((i << 6) + (i >> 2));
                        int i1 = -1640531527 + x.comment.GetHashCode(comp) + ((i0 << 6) + (i0 >> 2));
                        int i2 = -1640531527 + x.deviceName.GetHashCode(comp) + ((i1 << 6) + (i1 >> 2));
                        int i3 = -1640531527 + x.positionValaue.GetHashCode(comp) + ((i2 << 6) + (i2 >> 2));
                        int i4 = -1640531527 + x.encoder.GetHashCode(comp) + ((i3 << 6) + (i3 >> 2));
                        int i5 = -1640531527 + x.remission.GetHashCode(comp) + ((i4 << 6) + (i4 >> 2));
                        // dataChannel is mixed last here as well.
                        int i6 = -1640531527 + x.dataChannel.GetHashCode(comp) + ((i5 << 6) + (i5 >> 2));
                        return i6;
                    }
                }
                else
                {
                    // A null receiver hashes to 0.
                    return 0;
                }
            }

            /// <summary>
            /// The parameterless hash delegates to FSharp.Core's generic equality comparer,
            /// matching the structural equality on the same fields. It is sealed, so the nested
            /// cases cannot change how a configuration hashes in dictionaries and sets.
            /// </summary>
            public sealed override int GetHashCode() { return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer); }
            /// <summary>
            /// Structural equality with a caller-supplied comparer. The argument is converted with
            /// as, so a non-ScanDataCfg object or null gives false instead of throwing, unlike
            /// CompareTo(object). A different case gives false. Otherwise all eight fields must
            /// match, the first seven through the comparer and outputRate with ==.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                if ((this != null))
                {
                    // A failed as-conversion yields null and is handled by the branch below, not
                    // by an exception.
                    var y = (obj as ScanDataCfg);
                    if ((y != null))
                    {
                        // Tags use the same rule as everywhere else: 1 for LMS5xx, 0 otherwise.
                        int tag1 = (this is ScanDataCfg.LMS5xx_ScanDataCfg) ? (1) : (0);
                        int tag2 = (y is ScanDataCfg.LMS5xx_ScanDataCfg) ? (1) : (0);
                        // Only same-case values can be equal, so an LMS1xx and an LMS5xx
                        // configuration with identical settings are never equal.
                        if ((tag1 == tag2))
                        {
                            // LMS1xx branch. Matching tags mean the argument is cast to the same
                            // case.
                            if ((this is ScanDataCfg.LMS1xx_ScanDataCfg))
                            {
                                var x = ((ScanDataCfg.LMS1xx_ScanDataCfg)(ScanDataCfg)this);
                                // The && chain stops at the first mismatching field, in the same
                                // order as CompareTo, so dataChannel is checked first. The flags
                                // and encoder use the supplied comparer, while outputRate is a
                                // plain numeric check.
                                return x.dataChannel.Equals(((ScanDataCfg.LMS1xx_ScanDataCfg)y).dataChannel, comp)
                                    && ((SICKBool)(x.remission)).Equals(((ScanDataCfg.LMS1xx_ScanDataCfg)y).remission, comp)
                                    && x.encoder.Equals(((ScanDataCfg.LMS1xx_ScanDataCfg)y).encoder, comp)
                                    && ((SICKBool)(x.positionValaue)).Equals(((ScanDataCfg.LMS1xx_ScanDataCfg)y).positionValaue, comp)
                                    && ((SICKBool)(x.deviceName)).Equals(((ScanDataCfg.LMS1xx_ScanDataCfg)y).deviceName, comp)
                                    && ((SICKBool)(x.comment)).Equals(((ScanDataCfg.LMS1xx_ScanDataCfg)y).comment, comp)
                                    && ((SICKBool)(x.time)).Equals(((ScanDataCfg.LMS1xx_ScanDataCfg)y).time, comp)
                                    && x.outputRate == ((ScanDataCfg.LMS1xx_ScanDataCfg)y).outputRate;
                            }
                            else
                            {
                                // The LMS5xx branch repeats the same checks with the LMS5xx case's
                                // fields.
                                var x = ((ScanDataCfg.LMS5xx_ScanDataCfg)(ScanDataCfg)this);
                                // Same short-circuit order as the LMS1xx branch. For example, two
                                // configurations differing only in time pass the first five checks
                                // and fail on time, so outputRate is never read.
                                return x.dataChannel.Equals(((ScanDataCfg.LMS5xx_ScanDataCfg)y).dataChannel, comp)
                                    && ((SICKBool)(x.remission)).Equals(((ScanDataCfg.LMS5xx_ScanDataCfg)y).remission, comp)
                                    && x.encoder.Equals(((ScanDataCfg.LMS5xx_ScanDataCfg)y).encoder, comp)
                                    && ((SICKBool)(x.positionValaue)).Equals(((ScanDataCfg.LMS5xx_ScanDataCfg)y).positionValaue, comp)
                                    && ((SICKBool)(x.deviceName)).Equals(((ScanDataCfg.LMS5xx_ScanDataCfg)y).deviceName, comp)
                                    && ((SICKBool)(x.comment)).Equals(((ScanDataCfg.LMS5xx_ScanDataCfg)y).comment, comp)
                                    && ((SICKBool)(x.time)).Equals(((ScanDataCfg.LMS5xx_ScanDataCfg)y).time, comp)
                                    && x.outputRate == ((ScanDataCfg.LMS5xx_ScanDataCfg)y).outputRate;
                            }
                        }
                        else
                        {
                            // Values of different cases are unequal even when every setting
                            // matches.
                            return false;
                        }
                    }
                    else
                    {
                        // The argument is null or is not a ScanDataCfg.
                        return false;
                    }
                }
                else
                {
                    // A null receiver is equal only to a null argument.
                    return (obj == null);
                }
            }
        }

        /// <summary>
        /// Holds a function that takes three strings one at a time and returns a string. Invoke
        /// applies only the first string to the wrapped function and passes the two-string function
        /// that remains to CurriedStringFunction.
        /// </summary>
        [System.Serializable]
        internal sealed class CurryWrapperDeep : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>
        {
            /// <summary>
            /// The wrapped three-string function. It is set once by the constructor and read on
            /// every Invoke.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> innerFunc;
            /// <summary>
            /// Stores the function without calling it, so no string is applied until Invoke runs.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CurryWrapperDeep(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> innerFunc) : base() { this.innerFunc = innerFunc; }
            /// <summary>
            /// Each call applies arg10 to innerFunc right away and wraps the returned function in a
            /// new object. Two calls with the same string call innerFunc twice.
            /// </summary>
            public override Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> Invoke(string arg10) { return new SICKScannerTelegramData.CurriedStringFunction(innerFunc.Invoke(arg10)); }
        }

        /// <summary>
        /// The last link of a chain: a one-string function that hands its argument to the wrapped
        /// function and returns that function's string unchanged.
        /// </summary>
        [System.Serializable]
        internal sealed class ForwardingStringFunc : Microsoft.FSharp.Core.FSharpFunc<string, string>
        {
            /// <summary>
            /// The wrapped one-string function that receives the final argument.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<string, string> innerFunc;
            /// <summary>
            /// Keeps the function for later, and nothing is evaluated here.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ForwardingStringFunc(Microsoft.FSharp.Core.FSharpFunc<string, string> innerFunc) : base() { this.innerFunc = innerFunc; }
            /// <summary>
            /// Passes arg30 straight through, so the result is exactly innerFunc's result for that
            /// string.
            /// </summary>
            public override string Invoke(string arg30) { return innerFunc.Invoke(arg30); }
        }

        /// <summary>
        /// Holds a function of two strings taken one at a time. Invoke applies the first string and
        /// wraps the remaining one-string function in ForwardingStringFunc, so the third link of
        /// the chain always forwards.
        /// </summary>
        [System.Serializable]
        internal sealed class CurryWrapperShallow : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>
        {
            /// <summary>
            /// The wrapped two-string function.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> innerFunc;
            /// <summary>
            /// Stores the function without applying any argument.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CurryWrapperShallow(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> innerFunc) : base() { this.innerFunc = innerFunc; }
            /// <summary>
            /// Applies arg20 at once and returns a new ForwardingStringFunc around the one-string
            /// function that results.
            /// </summary>
            public override Microsoft.FSharp.Core.FSharpFunc<string, string> Invoke(string arg20) { return new SICKScannerTelegramData.ForwardingStringFunc(innerFunc.Invoke(arg20)); }
        }

        /// <summary>
        /// Same signature as CurryWrapperDeep, but it builds its chain from the wrappers shown
        /// here. Tracing three strings a, b and c: Invoke(a) gives CurryWrapperShallow(inner(a)),
        /// its Invoke(b) gives ForwardingStringFunc(inner(a)(b)), and its Invoke(c) returns
        /// inner(a)(b)(c). Each step applies one string and allocates one wrapper.
        /// </summary>
        [System.Serializable]
        internal sealed class CurryWrapperMid : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>
        {
            /// <summary>
            /// The wrapped three-string function, read on each Invoke.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> innerFunc;
            /// <summary>
            /// Stores the function, and the first string is applied only by Invoke.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CurryWrapperMid(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> innerFunc) : base() { this.innerFunc = innerFunc; }
            /// <summary>
            /// Applies arg10 and wraps the resulting two-string function in CurryWrapperShallow,
            /// which handles the next argument.
            /// </summary>
            public override Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> Invoke(string arg10) { return new SICKScannerTelegramData.CurryWrapperShallow(innerFunc.Invoke(arg10)); }
        }
#endregion
    }
    #endregion
}
