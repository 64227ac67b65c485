using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using PointsLib.Rendering;
using UserInterfaceLibrary.MVVMComponents;

namespace UserInterfaceLibrary.ColourMaps.Controls
{
    /// <summary>
    /// The legend of a colour map: its colour at values evenly spaced from its minimum to its maximum, labelled in mm.
    /// </summary>
    public class ColourMapRendererViewModel : ViewModel, IDisposable
    {
        private const int s_Steps = 11;
        private const double s_MetresToMillimetres = 1000.0;

        private IReadOnlyList<KeyValuePair<string, string>> m_Legend;

        public ColourMapRendererViewModel(ColourMap colourMap) : base(false)
        {
            if (colourMap == null)
                throw new ArgumentNullException(nameof(colourMap));

            m_Legend = Enumerable.Range(0, s_Steps).Select(i =>
            {
                double value = colourMap.Minimum + (colourMap.Maximum - colourMap.Minimum) * i / (s_Steps - 1);
                Color colour = colourMap.GetColor(value);
                return new KeyValuePair<string, string>((value * s_MetresToMillimetres).ToString("0.#", CultureInfo.CurrentCulture),
                                                        $"#{colour.R:X2}{colour.G:X2}{colour.B:X2}");
            }).ToList();
        }

        /// <summary>
        /// The legend from the maximum down: the value in mm (key) and its colour as #RRGGBB (value).
        /// </summary>
        public IReadOnlyList<KeyValuePair<string, string>> Legend => m_Legend.Reverse().ToList();

        public void Dispose()
        {
            m_Legend = new KeyValuePair<string, string>[0];
            notifyPropertyChanged(nameof(Legend));
        }
    }
}
