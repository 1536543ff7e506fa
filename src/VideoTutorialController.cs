/// <summary>
/// The video tutorials' clips that a level can select (LevelInfo.tutorialClips holds several at
/// once).
/// </summary>
public static class VideoTutorialController
{
    [System.Flags]
    public enum TutorialClip
    {
        none = 0,
        tap = 1,
        turn = 2,
        jump = 4
    }
}
