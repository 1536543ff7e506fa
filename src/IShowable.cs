/// <summary>
/// Something on screen that fades or moves in and out: GuiTextAnim and its siblings.
/// </summary>
public interface IShowable
{
    void Show(System.Action onComplete = null);
    void Hide(System.Action onComplete = null);
}
