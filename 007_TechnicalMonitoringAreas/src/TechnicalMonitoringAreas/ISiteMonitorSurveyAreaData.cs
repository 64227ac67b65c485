using System;
using System.Collections.Generic;
using PointsLib;
using PointsLib.Monitoring.Alarming;
namespace TechnicalMonitoringAreas
{
  /// <summary>
  /// This defines the required interface for any monitoring or survey area that 
  /// is to be used as part of the monitoring system. These are distinct from the survey
  /// areas of the survey system; there they are referred to as shotcrete areas (i.e. areas
  /// that contain multiple survey epochs as part of their definition).
  /// Here those three dimensional indexed point collections are called "reference surveys"
  /// and are emphatically not operationally related.
  /// </summary>
  public interface ISiteMonitorSurveyAreaData:IUniquelyIdentifiable
  {
    DateTime ReferenceScanTime { get; }
    /// <summary>
    /// Called a reference survey here, this point set is unrelated in operation to the survey
    /// system's shotcrete areas.
    /// </summary>
    I3DIndexedCalibratedPointSet<PointsLib.Monitoring.IMonitorable>  ReferenceSurvey { get; }
    /// <summary>
    /// Read-only, so implementers can expose their own list without callers changing it through
    /// this interface.
    /// </summary>
    IReadOnlyList<DateTime>  SurveyTimes { get; }
    IEnumerable<IAlarm> Alarms{ get; }
  }
}
