using Android.Runtime;
using Android.Speech.Tts;

namespace WelvoTec.WelneNor.Droid.Platform
{
    /// <summary>
    /// Links the engine's progress callbacks to the speech service; only completion and errors are acted on.
    /// </summary>
    public class AndroidSpeechUtteranceProgressListener : UtteranceProgressListener
    {
        private readonly AndroidSpeechService _speechService;

        public AndroidSpeechUtteranceProgressListener(AndroidSpeechService speechService)
        {
            _speechService = speechService;
        }

        public override void OnStart(string utteranceId)
        {
        }

        /// <summary>
        /// Errors end the announcement, so focus and the semaphore are released from this path too.
        /// </summary>
        public override void OnError(string utteranceId)
        {
            _speechService.OnUtteranceCompleted();
        }

        /// <summary>
        /// Signals that the announcement has finished so focus and the speech slot can be released.
        /// </summary>
        public override void OnDone(string utteranceId)
        {
            _speechService.OnUtteranceCompleted();
        }
    }
}
