/*
 * Common base for view models, giving them ReactiveUI property-change notification.
 */
using ReactiveUI;

namespace RFCoordinator.ViewModels
{
    public class ViewModelBase : ReactiveObject
    {
        public ViewModelBase()
        {

        }
    }
}
