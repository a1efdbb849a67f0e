using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>
    /// Label styled as a link; its platform renderer keeps its text selectable.
    /// </summary>
    public class HyperlinkLabel : Label
    {
    }
}
