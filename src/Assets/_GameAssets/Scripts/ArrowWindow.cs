/// <summary>
/// The tutorial message window with an arrow, placed like the other message windows.
/// </summary>
public class ArrowWindow : PositionedWindow
{
}
