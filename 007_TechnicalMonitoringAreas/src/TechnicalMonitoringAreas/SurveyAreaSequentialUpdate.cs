/*
 * Client side of the sequential updater: these helpers post commands to the updater's
 * fileUpdateQueue and block until the loop replies. op_BarGreaterAmpBang sends an update function
 * and returns the stored value after the loop has applied it. currentData sends Retrieve and
 * returns the stored value unchanged. The two command-channel classes build each message by
 * pairing the command with the reply channel that PostAndReply supplies.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;

namespace TechnicalMonitoringAreas
{
    [AutoOpen]
    internal static class SurveyAreaSequentialUpdate
    {
        internal static TData op_BarGreaterAmpBang<TData>(SurveyAreaSequentialUpdater<TData> updater, FSharpFunc<TData, TData> update)
        {
            // A null timeout makes PostAndReply block the calling thread until the loop replies.
            // If an update function running inside the loop calls this, it never returns, because
            // the loop is busy running that function.
            return updater.fileUpdateQueue.PostAndReply<TData>(new SurveyAreaSequentialUpdate.UpdateCommandChannel<TData>(update), null);
        }

        internal static TData currentData<TData>(SurveyAreaSequentialUpdater<TData> updater)
        {
            // Retrieve goes through the same queue as updates, so it sees the value after every
            // update posted before it.
            return updater.fileUpdateQueue.PostAndReply<TData>(SurveyAreaSequentialUpdate.RetrieveCommandChannel<TData>.Instance, null);
        }

        [Serializable]
        internal sealed class UpdateCommandChannel<TData> : FSharpFunc<FSharpAsyncReplyChannel<TData>, Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>>
        {
            public FSharpFunc<TData, TData> Update;

            [DebuggerNonUserCode]
            internal UpdateCommandChannel(FSharpFunc<TData, TData> update)
            {
                this.Update = update;
            }

            public override Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>> Invoke(FSharpAsyncReplyChannel<TData> replyChannel)
            {
                // Wraps the update function in a new Update command for each message.
                return new Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>(SequentialDataCommand<TData>.NewUpdate(Update), replyChannel);
            }
        }

        [Serializable]
        internal sealed class RetrieveCommandChannel<TData> : FSharpFunc<FSharpAsyncReplyChannel<TData>, Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>>
        {
            [DebuggerNonUserCode]
            internal RetrieveCommandChannel()
            {
            }

            public override Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>> Invoke(FSharpAsyncReplyChannel<TData> replyChannel)
            {
                return new Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>(SequentialDataCommand<TData>.Retrieve, replyChannel);
            }

            /// <summary>
            /// Each TData gets one shared instance, because the class holds no state.
            /// </summary>
            internal static readonly SurveyAreaSequentialUpdate.RetrieveCommandChannel<TData> Instance = new SurveyAreaSequentialUpdate.RetrieveCommandChannel<TData>();
        }
    }

}
