/*
 * Maps each data-rate case to the one-byte payload that requests it and the matching serial port
 * speed, and lists all speeds. BaudRateCache builds one instance of every data-rate case by
 * reflection in its static constructor. The properties here expose those arrays and the sequence
 * of rates.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ScannerControl.SICK
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class SickLMS2xxTelegrams
    {
        /// <summary>
        /// Baud19200, Baud38400 and Baud500000 have their own payloads; every other case falls to
        /// the default of 0x42 at 9600. The byte array is the data for the mode-switch telegram,
        /// and the int is the rate set on the port afterwards.
        /// </summary>
        public static Tuple<byte[], int> getBaudSettings(LMS2xxDataRate baud)
        {
            switch (baud.Tag)
            {
                case LMS2xxDataRate.Tags.Baud19200:
                    {
                        return new Tuple<byte[], int>(new byte[1] { 0x41 }, 19200);
                    }
                case LMS2xxDataRate.Tags.Baud38400:
                    {
                        return new Tuple<byte[], int>(new byte[1] { 0x40 }, 38400);
                    }
                case LMS2xxDataRate.Tags.Baud500000:
                    {
                        return new Tuple<byte[], int>(new byte[1] { 0x48 }, 500000);
                    }
                default:
                    {
                        return new Tuple<byte[], int>(new byte[1] { 0x42 }, 9600);
                    }
            }
        }
        public static int getBaudRate(LMS2xxDataRate baud)
        {
            return SickLMS2xxTelegrams.getBaudSettings(baud).Item2;
        }
        [CompilationMapping(SourceConstructFlags.Value)]
        public static IEnumerable<int> possibleBaudRates
        {
            get
            {
                return BaudRates.BaudRateCache.PossibleBaudRates;
            }
        }
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static UnionCaseInfo[] DataRateUnionCases
        {
            get
            {
                return BaudRates.BaudRateCache.DataRateCases;
            }
        }
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static LMS2xxDataRate[] DataRates
        {
            get
            {
                return BaudRates.BaudRateCache.DataRates;
            }
        }
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static LMS2xxDataRate[] DataRateInstances
        {
            get
            {
                return BaudRates.BaudRateCache.DataRateInstances;
            }
        }
        /// <summary>
        /// Function object for SeqModule.Map that keeps only the rate part of getBaudSettings.
        /// </summary>
        internal sealed class BaudRateMapper : FSharpFunc<LMS2xxDataRate, int>
        {
            [DebuggerNonUserCode]
            internal BaudRateMapper()
            {
            }
            public override int Invoke(LMS2xxDataRate baud)
            {
                return SickLMS2xxTelegrams.getBaudSettings(baud).Item2;
            }
            internal static readonly BaudRateMapper Instance = new BaudRateMapper();
        }
    }
}

namespace BaudRates
{
    internal static class BaudRateCache
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly IEnumerable<int> PossibleBaudRates;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly UnionCaseInfo[] DataRateCases;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ScannerControl.SICK.LMS2xxDataRate[] DataRates;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ScannerControl.SICK.LMS2xxDataRate[] DataRateInstances;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int InitTrigger;
        /// <summary>
        /// Runs once, on first access. MakeUnion gets no field values, so every data-rate case must
        /// carry no fields or construction fails. DataRates and DataRateInstances refer to the same
        /// array, ordered as GetUnionCases returns the cases.
        /// </summary>
        static BaudRateCache()
        {
            DataRateCases = FSharpType.GetUnionCases(typeof(ScannerControl.SICK.LMS2xxDataRate), null);
            DataRateInstances = new ScannerControl.SICK.LMS2xxDataRate[DataRateCases.Length];
            for (int i = 0; i < DataRateInstances.Length; i++)
            {
                DataRateInstances[i] = (ScannerControl.SICK.LMS2xxDataRate)FSharpValue.MakeUnion(DataRateCases[i], new object[0], null);
            }
            DataRates = DataRateInstances;
            // SeqModule.Map is lazy, so each enumeration of PossibleBaudRates calls
            // getBaudSettings again for every case. A case without its own branch there reports
            // 9600.
            PossibleBaudRates = SeqModule.Map(ScannerControl.SICK.SickLMS2xxTelegrams.BaudRateMapper.Instance, DataRates);
        }
    }
}
