/*
 * Runs the receive loop of a mailbox processor that handles reads and updates of one data value
 * one at a time. RunLoop delays a ReceiveStep, which waits for the next message and uses BindStep
 * to bind it to ProcessCommand. ProcessCommand answers Retrieve with the current value. For Update
 * it applies the function, passes the result through the updater's writeFuncReturner, replies, and
 * then starts RunLoop again with the new value. The value is held only in the state the closures
 * capture, so each message sees the result of the message before it. UpdateLoopStart is the
 * mailbox body that starts the loop from an initial value.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using TechnicalMonitoringAreas;

namespace FileFormat
{
    internal static partial class SequentialUpdateLoop
    {
        /// <summary>
        /// Delay means nothing runs until the async is started. Each pass builds a new chain of
        /// closures that carries currentData forward, instead of changing shared state.
        /// </summary>
        internal static FSharpAsync<TResult> RunLoop<TData, TResult>(TechnicalMonitoringAreas.SurveyAreaSequentialUpdater<TData> @this, FSharpMailboxProcessor<Tuple<TechnicalMonitoringAreas.SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>> ioTaskBox, TData currentData)
        {
            // updater and this are the same object, and both are captured.
            TechnicalMonitoringAreas.SurveyAreaSequentialUpdater<TData> updater = @this;
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<TResult>(new ReceiveStep<TData, TResult>(@this, ioTaskBox, currentData, updater));
        }

        [global::System.Serializable]
        internal sealed class UpdateLoopStart<TData> : FSharpFunc<FSharpMailboxProcessor<Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>>, FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public SurveyAreaSequentialUpdater<TData> @this;

            public TData initial;

            public override FSharpAsync<Unit> Invoke(FSharpMailboxProcessor<Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>> ioTaskBox)
            {
                // The result type is Unit, which the mailbox body requires.
                return SequentialUpdateLoop.RunLoop<TData, Unit>(this.@this, ioTaskBox, initial);
            }
        }

        [global::System.Serializable]
        internal sealed partial class ProcessCommand<TData, TResult> : FSharpFunc<Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>, FSharpAsync<TResult>>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public TechnicalMonitoringAreas.SurveyAreaSequentialUpdater<TData> @this;

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpMailboxProcessor<Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>> ioTaskBox;

            public TData currentData;

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public TechnicalMonitoringAreas.SurveyAreaSequentialUpdater<TData> updater;

            public override FSharpAsync<TResult> Invoke(Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>> message)
            {
                FSharpAsyncReplyChannel<TData> replyChannel = message.Item2;
                SequentialDataCommand<TData> sequentialDataCommand = message.Item1;
                TData result;
                TData currentData;
                // Any command that is not _Retrieve is cast to Update, so any other command case
                // would throw InvalidCastException here.
                if (sequentialDataCommand is TechnicalMonitoringAreas.SequentialDataCommand<TData>._Retrieve)
                {
                    currentData = this.currentData;
                }
                else
                {
                    TechnicalMonitoringAreas.SequentialDataCommand<TData>.Update update = (TechnicalMonitoringAreas.SequentialDataCommand<TData>.Update)sequentialDataCommand;
                    FSharpFunc<TData, TData> updateFunc = update.item;
                    // writeFuncReturner runs after every update, and its result, not the raw
                    // update result, becomes the stored value.
                    currentData = updater.writeFuncReturner(updateFunc.Invoke(this.currentData));
                }
                result = currentData;
                // The reply goes out before the loop resumes, so a caller blocked in PostAndReply
                // gets the new value, and the next message is handled only after that.
                replyChannel.Reply(result);
                // The value sent in the reply becomes the state for the next message.
                return SequentialUpdateLoop.RunLoop<TData, TResult>(this.@this, ioTaskBox, result);
            }
        }

        [Serializable]
        internal sealed class BindStep<TData, TResult> : FSharpFunc<AsyncActivation<TResult>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>, FSharpAsync<TResult>> binder;

            [DebuggerNonUserCode]
            internal BindStep(FSharpAsync<Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>> computation, FSharpFunc<Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>, FSharpAsync<TResult>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<TResult> ctxt)
            {
                // Waits for computation, which is the next mailbox message, then passes the
                // message to binder.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<TResult, Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class ReceiveStep<TData, TResult> : FSharpFunc<Unit, FSharpAsync<TResult>>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public TechnicalMonitoringAreas.SurveyAreaSequentialUpdater<TData> @this;

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpMailboxProcessor<global::System.Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>> ioTaskBox;

            public TData currentData;

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public TechnicalMonitoringAreas.SurveyAreaSequentialUpdater<TData> updater;

            public override FSharpAsync<TResult> Invoke(Unit unitVar)
            {
                // A null timeout makes Receive wait with no limit for the next message.
                FSharpAsync<Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>> computation = this.ioTaskBox.Receive(null);
                // The binder captures currentData at this point, and ProcessCommand works from
                // that value.
                FSharpFunc<Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>, FSharpAsync<TResult>> binder = new SequentialUpdateLoop.ProcessCommand<TData, TResult>(this.@this, this.ioTaskBox, this.currentData, updater);
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<TResult>(new BindStep<TData, TResult>(computation, binder));
            }
        }
    }
}
