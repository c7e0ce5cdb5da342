/// <summary>
/// The event info of system.php 2. The client keeps it but reads none of its keys.
/// </summary>
public class EventData
{
}
