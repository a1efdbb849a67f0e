/*
 * Holds two settable strings, Color and Description, with no checks or defaults.
 */
namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
    public class StopListItem
    {
        public string Color { get; set; }
        public string Description { get; set; }
    }
}
