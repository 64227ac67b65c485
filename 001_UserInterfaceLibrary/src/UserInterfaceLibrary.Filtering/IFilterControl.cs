/*
 * Declares a control that exposes a filter view model.
 */
namespace UserInterfaceLibrary.Filtering
{
	public interface IFilterControl
	{
		IFilterViewModel FilterViewModel { get; }
	}
}
