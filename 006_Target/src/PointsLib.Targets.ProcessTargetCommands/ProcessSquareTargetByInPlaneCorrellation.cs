/*
 * Builds an action that finds a square target's position. It fits a plane to the target's points,
 * rasterises their reflectance onto that plane, and correlates the raster with the target's model
 * kernel. The correlation peak's pixel is turned back into a 3D point. That point is shifted by
 * half the square's side along U and against V, then stored as the time association's
 * CalculatedPosition.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace PointsLib.Targets.ProcessTargetCommands
{
    [DataContract]
    [ApplicationDevelopment("mutilple maxium","if there are multiple maxima then the code will only find the use the first vaule")]
    public class ProcessSquareTargetByInPlaneCorrellation : IProcessTargetCommand
    {
        public Action<Target> CreateTargetProcessingAction()
        {
            return (t) =>
            {
                // The check compares the exact runtime type, so a subclass of SquareTarget is
                // rejected just like any other target.
                if (t.GetType() != typeof(SquareTarget))
                {
                    throw new TargetException(Localisation.locals.TARGET_MUST_BE_SQAURE);
                }

                SquareTarget st = (SquareTarget)t;
                ControlPoints.ShapeData.SquareShapeData sd = (ControlPoints.ShapeData.SquareShapeData)st.TimeAssocation.TrueShapeData;
                var plane = Maths.PlaneFitting.FitPlaneToPoints(st.Points);
                var oplane = new Maths.OrientedPlane(plane.PointOnPlane, plane.Normal);
                // The pixel size is the field-of-view increment times ScanRange, and it is passed
                // to both the raster and the kernel so they share one grid.
                double horizontalInc = st.TimeAssocation.ScanFieldOfView.HorizontalIncrement * st.TimeAssocation.ScanRange;
                double verticalInc = st.TimeAssocation.ScanFieldOfView.VerticalIncrement * st.TimeAssocation.ScanRange;
                var raster_image = new Images.RastorisedProjectedDoubleImage<ITargetPoint>(st.Points, oplane, (pt) => ((ILaserPoint)pt).Reflectance,horizontalInc,verticalInc);
                var model_image = st.CreateModelKernal(horizontalInc, verticalInc);
                var correl = new Images.DoubleImage(MathsLib.ImageProcessing.NormalisedCorrelation2D(raster_image.ImageArray, model_image.ImageArray),horizontalInc,verticalInc);
                double overall_max = correl.ImageArray.Cast<double>().ToList().Max();
                int number_of_u_steps = correl.ImageArray.GetLength(1);
                int number_of_v_steps = correl.ImageArray.GetLength(0);
                // Cast<double> reads the 2D array row by row. The result is index = row *
                // number_of_u_steps + column, taken at the first cell equal to the maximum.
                int index = correl.ImageArray.Cast<double>().ToList().FindIndex( d=> d==overall_max);
                // Example: with 4 columns and index 9, the column is 9 % 4 = 1 and the row is 9 /
                // 4 = 2. The point is the raster origin plus one horizontalInc along U and two
                // verticalInc against V, plus the half-side offsets.
                var calc_loc = raster_image.Origin.AsVector3d()
                    + raster_image.ImagePlane.U_UnitVector * horizontalInc * (index % number_of_u_steps)
                    + -1.0 * raster_image.ImagePlane.V_UnitVector * verticalInc * (index / number_of_u_steps)
                    + raster_image.ImagePlane.U_UnitVector*0.5*sd.Length+ -1.0 * raster_image.ImagePlane.V_UnitVector * 0.5 * sd.Length;
                st.TimeAssocation.CalculatedPosition = CoordinateFactory.Create3DCartesian(calc_loc);
            };
        }

        public IProcessTargetCommand DeepClone()
        {
            return new ProcessSquareTargetByInPlaneCorrellation();
        }
    }
}
