namespace Scalable.Views
{
    /// <summary>
    /// Marker on pages shown in the detail pane (OperationPage); it declares no members.
    /// </summary>
    public interface ISecondaryExpandable
    {
    }
}
