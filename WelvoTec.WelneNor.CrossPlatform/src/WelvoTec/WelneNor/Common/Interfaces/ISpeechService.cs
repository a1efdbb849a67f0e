/*
 * Speaks the given text aloud through the platform.
 */
namespace WelvoTec.WelneNor.Common.Interfaces
{
    public interface ISpeechService
    {
        void Speak(string text);
    }
}
