/*
 * Contract for a view exposing a settable, reference-type view model.
 */
namespace VeldaTix
{
    public interface IView<T>
        where T : class
    {
        T ViewModel { get; set; }
    }
}
