using System;
using PointsLib.Rendering;
using UserInterfaceLibrary.MVVMComponents;
using PointsLib.Monitoring;
using PointsLib.Monitoring.Colour;
using PointsLib.Monitoring.Technical;
using PointsLib;
using Shotcrete.Align;
using Utilities.Maths;

namespace Shotcrete.Reports.ShotcreteReport
{
    /// <summary>
    /// The first page of the shotcrete report template page
    /// </summary>
    public partial class ShotcreteReportTemplatePage1
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="project">The the project report content</param>
        /// <exception cref="ArgumentNullException">Thrown if 
        /// any/all arguments are null (passed by reference)</exception>
        public ShotcreteReportTemplatePage1(ShotcreteReportContents project)
        {
            // preconditions
            if (project == null) throw new ArgumentNullException("project");

            // initialise
            InitializeComponent();
            // Bindings in this page's XAML read their values from the report contents. The same
            // page serves as both the preview and the first page of the PDF.
            DataContext = project;
        }
    }
}
