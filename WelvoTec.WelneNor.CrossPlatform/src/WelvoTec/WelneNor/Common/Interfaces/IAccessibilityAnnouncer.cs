namespace WelvoTec.WelneNor.Common.Interfaces
{
    /// <summary>
    /// Tells the platform's screen reader (or, without one, the speech service) what changed.
    /// </summary>
    public interface IAccessibilityAnnouncer
    {
        void AccessibilityLayoutChanged();

        bool IsVoiceOverEnabled();

        void AccessibilityAnnouncement(string title, string text);

        void AnnounceText(string text);

        bool ForceAccessibilityFocus(object control);
    }
}
