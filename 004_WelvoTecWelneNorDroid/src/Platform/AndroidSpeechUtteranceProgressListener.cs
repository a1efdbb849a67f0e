using Android.Runtime;
using Android.Speech.Tts;

namespace WelvoTec.WelneNor.Droid.Platform
{
    /// <summary>
    /// Links the engine's progress callbacks to the speech service; only completion is acted on.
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
        /// Errors are ignored here, so focus and the semaphore are not released from this path.
        /// </summary>
        public override void OnError(string utteranceId)
        {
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
