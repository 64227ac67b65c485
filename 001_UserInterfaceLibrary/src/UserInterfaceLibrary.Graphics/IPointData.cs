namespace UserInterfaceLibrary.Graphics
{
    /// <summary>
    /// A point to draw: its place and colour (0-1 per channel).
    /// </summary>
    public interface IPointData
    {
        float X { get; }

        float Y { get; }

        float Z { get; }

        float Red { get; }

        float Green { get; }

        float Blue { get; }

        float Alpha { get; }
    }

    /// <summary>
    /// Whether to take the item at the index (passed by reference, so that large structs are not copied).
    /// </summary>
    public delegate bool RefPredicate<T>(ref T item, int index);
}
