/// <summary>
/// Events that InteractiveEventTrigger raises through GlobalEventManager; the values are set in
/// the scene.
/// </summary>
public enum INTERACTIVE_EVENT
{
}
