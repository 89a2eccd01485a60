using System;
using System.Threading;
using System.Threading.Tasks;
using ObvaVex.Utils;

namespace ObvaVex.Commissioning.Mobile.Utils
{
  /// <summary>
  /// Utility class used to encapsulate some asynchronous operation that 
  /// subscribes to an event and that event is triggered to complete that operation.
  /// </summary>
  /// <typeparam name="TEventArgs">The type of the T event arguments.</typeparam>
  public class EventHandlerAwaiter<TEventArgs>
  {
    /// <summary>
    /// The manual event
    /// </summary>
    private ManualResetEvent ManualEvent
    { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="EventHandlerAwaiter{TEventArgs}"/> class.
    /// </summary>
    /// <param name="attachEventHandler">The attach event handler.</param>
    /// <param name="detachEventHandler">The detach event handler.</param>
    /// <param name="actionToExecute">The action to execute.</param>
    public EventHandlerAwaiter(
        Action<EventHandler<TEventArgs>> attachEventHandler,
        Action<EventHandler<TEventArgs>> detachEventHandler,
        Func<TEventArgs, Task> actionToExecute)
    {
      if (attachEventHandler == null)
        throw new ArgumentNullException(nameof(attachEventHandler));
      if (detachEventHandler == null)
        throw new ArgumentNullException(nameof(detachEventHandler));

      // Starts unset, and is set once the action has run or the attach failed.
      this.ManualEvent = new ManualResetEvent(false);

      EventHandler<TEventArgs> handler = null;
      // The handler detaches itself on its first call, before the action runs, so the action runs
      // at most once per awaiter, though the event is raised again while it awaits.
      handler = async (sender, args) =>
      {
        detachEventHandler(handler);
        try
        {
          await actionToExecute(args);
        }
        finally
        {
          // In finally, so waiters are released even when the action throws.
          this.ManualEvent.Set();
        }
      };

      try
      {
        attachEventHandler(handler);
      }
      catch
      {
        detachEventHandler(handler);
        this.ManualEvent.Set();
      }
    }

    /// <summary>
    /// Asynchronously waits to process the event.
    /// </summary>
    public async Task WaitAsync()
    {
      await this.ManualEvent.WaitOneAsync();
    }
  }
} 
