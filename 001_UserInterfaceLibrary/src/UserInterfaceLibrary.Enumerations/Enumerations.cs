/*
 * Declares the possible outcomes of a vertex deletion request.
 */
namespace UserInterfaceLibrary.Enumerations
{
    public enum VertexDeletionResult { VertexSelected, VertexDeleted, NotEnoughVerticesLeft }
}
