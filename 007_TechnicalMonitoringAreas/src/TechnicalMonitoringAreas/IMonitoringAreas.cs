using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.Contracts;

using PointsLib;
using PointsLib.Monitoring;
using PointsLib.Rendering;
using PointsLib.Utility;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

namespace TechnicalMonitoringAreas {
    #region Abstract base classes

    /// <summary>
    /// Abstract class defining the characteristics of any Technical Monitoring Area. All TMAs have a Reference
    /// point set and a colour map used to render their data. They also must be derived from
    /// INotifyPropertyChanged to allow NotifyPropertyChange to work.
    /// </summary>
    [Serializable]
    [AbstractClass]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public abstract class BaseSurveyArea : INotifyPropertyChanged {

        #region attributes

        /// <summary>
        /// The colourmap used for all renderings of the data. Must be provided for any children of this class.
        /// </summary>
        public abstract IColourMap ColourMap { get; set; }

        internal FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> propertyChanged = new FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>();

        /// <summary>
        /// A guid to uniquely represent the Survey Area.
        /// </summary>
        internal Guid uniqueID;

        /// <summary>
        /// A unique reference to this Survey Area.
        /// </summary>
        public Guid UniqueReference {
            get { return uniqueID; }
        }

        /// <summary>
        /// The original reference point set of the Survey Area.
        /// </summary>
        internal I3DIndexedCalibratedPointSet<IMonitorable> indexedReferencePoints;


        public I3DIndexedCalibratedPointSet<IMonitorable> ReferenceSurvey {
            get { return this.indexedReferencePoints; }
        }

        /// <summary>
        /// Returns the reference time of the Survey Area.
        /// </summary>
        public abstract DateTime ReferenceTime { get; }

        /// <summary>
        /// Returns a list of the times of all surveys within a Survey Area
        /// </summary>
        public abstract IReadOnlyList<DateTime> SurveyTimes { get; }

        #endregion

        #region methods

        /// <summary>
        /// Raises the PropertyChanged event for the named property.
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void NotifyPropertyChanged(String propertyName) {

            propertyChanged.Trigger(this, new PropertyChangedEventArgs(propertyName));

        }

        /// <summary>
        /// Another implementation of NotifyPropertyChanged, taking the property name from a quotation of the property.
        /// </summary>
        /// <param name="expr"></param>
        public void NotifyPropertyChanged(Microsoft.FSharp.Quotations.FSharpExpr expr) {

            NotifyPropertyChanged(ReflectionUtils.getPropertyNameFromExpression(expr));

        }

        #endregion

        /// <summary>
        /// Adds and removes handlers of the PropertyChanged event.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {

            add {
                this.propertyChanged.Publish.AddHandler(value);
            }
            remove {
                this.propertyChanged.Publish.RemoveHandler(value);
            }

        }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal partial class SurveyAreaSequentialUpdater<T> {

        internal Microsoft.FSharp.Control.FSharpMailboxProcessor<Tuple<SequentialDataCommand<T>,
                                        Microsoft.FSharp.Control.FSharpAsyncReplyChannel<T>>> fileUpdateQueue;

        internal Microsoft.FSharp.Control.FSharpMailboxProcessor<Tuple<SequentialDataCommand<T>,
                                        Microsoft.FSharp.Control.FSharpAsyncReplyChannel<T>>> MailboxProc {
            get { return fileUpdateQueue; }
        }

        internal FSharpFunc<T, FSharpFunc<string, Unit>> writeFunc;

        internal FSharpFunc<T, string> pathFunc;

        internal T writeFuncReturner(T data) {
            var z = writeFunc.Invoke(data).Invoke(pathFunc.Invoke(data));
            return data;

        }

    }

    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
    internal abstract class SequentialDataCommand<T> {

        internal SequentialDataCommand() { }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int Tag {
            get {
                if (this is SequentialDataCommand<T>._Retrieve) {
                    return 1;
                } else {
                    return 0;
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsUpdate {
            get { return this is SequentialDataCommand<T>.Update; }
        }

        [Serializable]
        [DebuggerTypeProxy(typeof(SequentialDataCommand<>.UpdateDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class Update : SequentialDataCommand<T> {
            internal Update(FSharpFunc<T, T> item) {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            internal FSharpFunc<T, T> Item {
                get {
                    return item;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<T, T> item;
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        internal static SequentialDataCommand<T> NewUpdate(FSharpFunc<T, T> item) {
            return new SequentialDataCommand<T>.Update(item);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static SequentialDataCommand<T> Retrieve {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get {
                return SequentialDataCommand<T>._unique_Retrieve;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsRetrieve {
            get {
                return this is SequentialDataCommand<T>._Retrieve;
            }
        }

        internal object __DebugDisplay() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SequentialDataCommand<T>, string>>(
                new PrintfFormat<FSharpFunc<SequentialDataCommand<T>, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SequentialDataCommand<T>, string>>(
                new PrintfFormat<FSharpFunc<SequentialDataCommand<T>, string>, Unit, string, string, SequentialDataCommand<T>>("%+A")).Invoke(this);
        }

        [Serializable]
        [DebuggerTypeProxy(typeof(SequentialDataCommand<>.RetrieveDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _Retrieve : SequentialDataCommand<T> {
            internal _Retrieve() { }
        }

        internal class UpdateDebugView {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SequentialDataCommand<T>.Update _obj;

            public UpdateDebugView(SequentialDataCommand<T>.Update obj) {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public FSharpFunc<T, T> Item {
                get {
                    return _obj.item;
                }
            }
        }

        internal class RetrieveDebugView {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SequentialDataCommand<T>._Retrieve _obj;

            public RetrieveDebugView(SequentialDataCommand<T>._Retrieve obj) {
                _obj = obj;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SequentialDataCommand<T> _unique_Retrieve = new SequentialDataCommand<T>._Retrieve();
    }

    #endregion

}
