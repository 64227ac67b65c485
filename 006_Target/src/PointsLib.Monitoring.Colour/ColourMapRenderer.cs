using System;
using System.Drawing;
using System.Globalization;
using PointsLib.Rendering;

namespace PointsLib.Monitoring.Colour
{
    /// <summary>
    /// The legend of a colour map as an image: a bar of the map's colours from its maximum (top) down to its minimum,
    /// with the values of evenly spaced ticks beside it, scaled (e.g. metres to millimetres) and followed by the unit.
    /// </summary>
    public class ColourMapRenderer
    {
        private const int s_Ticks = 11;

        private readonly IColourMap m_ColourMap;
        private readonly int m_Width;
        private readonly int m_Height;
        private readonly double m_Scale;
        private readonly string m_Unit;
        private readonly Color m_TextColour;

        public ColourMapRenderer(IColourMap colourMap, int width, int height, double scale, string unit, Color textColour)
        {
            m_ColourMap = colourMap ?? throw new ArgumentNullException(nameof(colourMap));
            m_Width = width;
            m_Height = height;
            m_Scale = scale;
            m_Unit = unit;
            m_TextColour = textColour;
        }

        /// <summary>
        /// The legend; null where GDI+ is not available (it is on Windows only).
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                try
                {
                    return Draw();
                }
                catch (Exception e) when (e is PlatformNotSupportedException || e is TypeInitializationException)
                {
                    return null;
                }
            }
        }

        private Bitmap Draw()
        {
            int margin = m_Height / (2 * s_Ticks);
            int barWidth = m_Width / 3;
            int barHeight = m_Height - 2 * margin;
            double minimum = m_ColourMap.Minimum, maximum = m_ColourMap.Maximum;
            var bitmap = new Bitmap(m_Width, m_Height);
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(6f, margin * 0.8f), GraphicsUnit.Pixel))
            using (var text = new SolidBrush(m_TextColour))
            using (var pen = new Pen(m_TextColour))
            {
                graphics.Clear(Color.White);
                for (int row = 0; row < barHeight; row++)
                {
                    double value = maximum - (maximum - minimum) * row / Math.Max(1, barHeight - 1);
                    using (var colour = new Pen(m_ColourMap.GetColor(value)))
                    {
                        graphics.DrawLine(colour, 0, margin + row, barWidth, margin + row);
                    }
                }
                graphics.DrawRectangle(pen, 0, margin, barWidth, barHeight - 1);

                var format = new StringFormat { LineAlignment = StringAlignment.Center };
                for (int tick = 0; tick < s_Ticks; tick++)
                {
                    float y = margin + (barHeight - 1) * tick / (float)(s_Ticks - 1);
                    double value = maximum - (maximum - minimum) * tick / (s_Ticks - 1);
                    graphics.DrawLine(pen, barWidth, y, barWidth + margin / 2f, y);
                    string label = (value * m_Scale).ToString("0.#", CultureInfo.CurrentCulture) + " " + m_Unit;
                    graphics.DrawString(label, font, text, barWidth + margin / 2f + 2, y, format);
                }
            }
            return bitmap;
        }
    }
}
