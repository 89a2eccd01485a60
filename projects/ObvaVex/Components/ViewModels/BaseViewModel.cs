using ObvaVex.Components.Entities;

namespace ObvaVex.Components.ViewModels
{
    /// <summary>
    /// Base class of the view models: an entity that notifies the changes of its properties.
    /// </summary>
    public abstract class BaseViewModel : NotificableEntity
    {
    }
}
