namespace PointsLib.Expressions
{
    /// <summary>
    /// The builder of F#'s <c>maybe { }</c> (option) computation expressions; 003 holds one and builds no expression with it.
    /// </summary>
    public class MaybeBuilder
    {
    }
}
