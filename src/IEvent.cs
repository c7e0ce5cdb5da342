/// <summary>
/// An event given to IEventListener.HandleEvent.
/// </summary>
public interface IEvent
{
}
