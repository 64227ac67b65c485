/*
 * Drives a belt profiler's repeating scan as a chain of F# async steps built directly from
 * FSharp.Core primitives. SleepThenScanStep waits for profiler.frequency and then runs
 * ScanWhenReadyStep. While profiler.status.IsRunning, that step opens a scan context and runs
 * ScanOnceStep; otherwise it returns an empty async and no further step is queued. ScanOnceStep
 * acquires one 2D scan, advances the ProfileData state, and appends a volume to
 * profiler.historicVolume once that state is Valid. It then continues into ScanLoopStep, which
 * asks profiler.scanLoop for the next iteration. Each step object carries the ProfileData from the
 * previous scan, while the profiler instance is shared by all of them.
 */
using System;
using System.Diagnostics;
using MathsLib;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using PointsLib;
using ScannerControl;
using TechnicalMonitoringAreas;

namespace FileFormat
{
    internal static partial class ScanSteps
    {
        /// <summary>
        /// Stateless step that completes the given activation at once with the unit result, passed
        /// as null, so one shared instance serves every use.
        /// </summary>
        [Serializable]
        internal sealed class ReturnUnitStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal ReturnUnitStep()
            {
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
            internal static readonly ReturnUnitStep ReturnUnitInstance = new ReturnUnitStep();
        }

        /// <summary>
        /// Binder that ignores its unit input and returns an async finishing immediately with unit,
        /// so a bound computation ends with no value of its own.
        /// </summary>
        [Serializable]
        internal sealed class StartWithUnitStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal StartWithUnitStep()
            {
            }
            public override FSharpAsync<Unit> Invoke(Unit unitValue)
            {
                return AsyncPrimitives.MakeAsync<Unit>(ReturnUnitStep.ReturnUnitInstance);
            }
            internal static readonly StartWithUnitStep StartInstance = new StartWithUnitStep();
        }

        /// <summary>
        /// Runs computation inside the caller's activation ctxt and feeds its unit result to
        /// binder, whose async then supplies the final result.
        /// </summary>
        [Serializable]
        internal sealed class BindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal BindStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class ScanLoopStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Shared profiler whose scanner2d, status, frequency, scanLoop and historicVolume the
            /// loop steps read or update.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public BeltProfiler profiler;
            /// <summary>
            /// Profile state produced by the previous scan, handed on unchanged to the next
            /// iteration.
            /// </summary>
            public ProfileData profData;
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Builds the next iteration from the current state, then binds it to
                // StartWithUnitStep so the combined async yields plain unit.
                FSharpAsync<Unit> nextLoop = this.profiler.scanLoop(this.profData);
                FSharpFunc<Unit, FSharpAsync<Unit>> binder = StartWithUnitStep.StartInstance;
                return AsyncPrimitives.MakeAsync<Unit>(new BindStep(nextLoop, binder));
            }
        }

        /// <summary>
        /// Continuation that ignores its unit input and returns an async built in advance, letting
        /// a ready-made computation follow another in a bind.
        /// </summary>
        [Serializable]
        internal sealed class ReturnNextComputationStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;
            [DebuggerNonUserCode]
            internal ReturnNextComputationStep(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return this.computation2;
            }
        }

        /// <summary>
        /// Runs computation1 and then the async returned by part2, both inside the caller's
        /// activation.
        /// </summary>
        [Serializable]
        internal sealed class SequenceStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            [DebuggerNonUserCode]
            internal SequenceStep(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
            }
        }

        [Serializable]
        internal sealed partial class ScanOnceStep : FSharpFunc<IProfileScanContext, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public BeltProfiler profiler;
            public ProfileData profData;
            public override FSharpAsync<Unit> Invoke(IProfileScanContext scanContext)
            {
                // The three angles are given in degrees and converted to radians, so 60° becomes
                // about 1.047 rad, 120° about 2.094 rad, and 0.1° about 0.001745 rad.
                var fieldOfView = new ProfileFieldOfView(new Angle(60.0 * Math.PI / 180.0), new AngleDifference(120.0 * Math.PI / 180.0), new AngleDifference(0.1 * Math.PI / 180.0));
                I2DPointSet<I2DCoordinate> scan = this.profiler.scanner2d.AcquireScan(scanContext, fieldOfView);
                // Steps the state Empty, FirstScan, SecondScan, Valid, so no volume is recorded
                // until the third scan of a run.
                ProfileData nextData = BeltProfilerOps.advanceLine(this.profData, scan);
                FSharpAsync<Unit> recordStep;
                if (nextData.IsValid)
                {
                    var valid = (ProfileData.Valid)nextData;
                    DataLine line = valid.Item1;
                    var belt = valid.Item2;
                    // Volume comes from the current DataLine, the belt polyline held in the Valid
                    // state and the constant 0.1.
                    double volume = BeltProfilerOps.calculateVolume(0.1, belt, line);
                    // Add returns the updated history, which is assigned back to the shared
                    // profiler and keyed by the local time of this scan.
                    this.profiler.historicVolume = this.profiler.historicVolume.Add(DateTime.Now, volume);
                    // Recording has already happened synchronously above, so both branches
                    // continue with an empty async.
                    recordStep = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    recordStep = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // Delay defers the ScanLoopStep call, so scanLoop runs only when the sequence
                // reaches it and the next iteration is not built eagerly here.
                FSharpAsync<Unit> nextLoop = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ScanLoopStep(this.profiler, nextData));
                FSharpFunc<Unit, FSharpAsync<Unit>> continuation = new ReturnNextComputationStep(nextLoop);
                return AsyncPrimitives.MakeAsync<Unit>(new SequenceStep(recordStep, continuation));
            }
        }

        [Serializable]
        internal sealed partial class ScanWhenReadyStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public BeltProfiler profiler;
            public ProfileData profData;
            public override FSharpAsync<Unit> Invoke(Unit unitValue)
            {
                // A stopped profiler returns Zero, which completes without queuing another scan
                // and ends the loop.
                if (this.profiler.status.IsRunning)
                {
                    // Using disposes the scan context when the async from ScanOnceStep completes,
                    // and that async includes the delayed next iteration.
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<IProfileScanContext, Unit>(this.profiler.scanner2d.CreateScanContext(), new ScanOnceStep(this.profiler, this.profData));
                }
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Runs computation, here the sleep, and then hands its unit result to binder, here the
        /// scan step.
        /// </summary>
        [Serializable]
        internal sealed class BindThenStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal BindThenStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class SleepThenScanStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public BeltProfiler profiler;
            public ProfileData profData;
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The profiler's frequency value sets the pause taken before each scan.
                FSharpAsync<Unit> sleep = FSharpAsync.Sleep(this.profiler.frequency);
                FSharpFunc<Unit, FSharpAsync<Unit>> scan = new ScanWhenReadyStep(this.profiler, this.profData);
                return AsyncPrimitives.MakeAsync<Unit>(new BindThenStep(sleep, scan));
            }
        }
    }
}
