using System;

namespace GarviTor.Utilities.ConsoleApps
{
    /// <summary>
    /// Base of a console application: names the console window after the application.
    /// </summary>
    public class ConsoleBase
    {
        public ConsoleBase(string title)
        {
            if (!Console.IsOutputRedirected)
                Console.Title = title;
        }
    }
}
