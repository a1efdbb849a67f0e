/*
 * Speaks text through Android text-to-speech one announcement at a time, holding transient audio
 * focus that lets other audio duck. Speak starts a thread that takes a one-slot semaphore and
 * audio focus, stores the text and creates an engine. The engine's OnInit callback then queues the
 * stored text. When the utterance finishes or fails, the progress listener calls
 * OnUtteranceCompleted, which shuts the engine down, abandons focus and frees the semaphore so the
 * next waiting Speak thread can proceed. A failed initialisation releases everything the same way.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Speech.Tts;
using Java.Util;
using WelvoTec.WelneNor.Common.Interfaces;
using static Android.Media.AudioManager;
using TextToSpeech = Android.Speech.Tts.TextToSpeech;
using Xamvvm;
using Plugin.CurrentActivity;

namespace WelvoTec.WelneNor.Droid.Platform
{
    public class AndroidSpeechService : Java.Lang.Object, ISpeechService, TextToSpeech.IOnInitListener
    {
        /// <summary>
        /// Pitch 1.1 and rate 1.5 are multipliers of the engine's normal value of 1.0.
        /// </summary>
        private const float DEFAULT_PITCH = (float)1.1;
        private const float DEFAULT_SPEED = (float)1.5;

        private readonly AudioManager _audioManager = (AudioManager) CrossCurrentActivity.Current.Activity.GetSystemService(Context.AudioService);
        /// <summary>
        /// One slot means at most one announcement owns focus and the engine at a time, and only
        /// ReleaseAudioFocus gives the slot back.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        private AudioFocusRequestClass _audioFocusRequestClass;
        /// <summary>
        /// Handed from the Speak thread to OnInit, and cleared on release.
        /// </summary>
        private string _text;
        private TextToSpeech _speaker;

        public void Speak(string text)
        {
            this.LogDebug($"{nameof(AndroidSpeechService)}.{nameof(Speak)}(text): {text}");

            // Runs on a new thread because ObtainAudioFocus may block while
            // waiting for the previous announcement to release the semaphore.
            new Thread(new ThreadStart(() =>
            {
                ObtainAudioFocus();

                _text = text;

                // Release sets the engine to null, so each announcement normally builds a fresh
                // engine. The speaking itself happens in OnInit once that engine is ready.
                if (_speaker == null)
                {
                    _speaker = new TextToSpeech(CrossCurrentActivity.Current.Activity, this);

                    _speaker.SetOnUtteranceProgressListener(new AndroidSpeechUtteranceProgressListener(this));

                    _speaker.SetPitch(DEFAULT_PITCH);
                    _speaker.SetSpeechRate(DEFAULT_SPEED);
                    _speaker.SetLanguage(new Locale("en", "AU"));
                }
            })).Start();
        }

        public void OnInit(OperationResult status)
        {
            this.LogDebug($"{nameof(AndroidSpeechService)}.{nameof(OnInit)}()");

            if (status == OperationResult.Success)
            {
                var messageId = Guid.NewGuid().ToString();

                // API 21 and above take the utterance id as its own argument, while older versions
                // pass it in the params map under "utteranceId". The id lets the progress listener
                // receive callbacks for this utterance.
                if ((int) Build.VERSION.SdkInt >= 21)
                {
                    _speaker.Speak(_text, QueueMode.Add, null, messageId);
                }
                else
                {
                    _speaker.Speak(_text, QueueMode.Add, new Dictionary<string, string>
                    {
                        {"utteranceId", messageId}
                    });
                }
            }
            else
            {
                this.LogError(null, $"{nameof(AndroidSpeechService)}.{nameof(OnInit)}(): Could not initialise TextToSpeech");
                // Without this release the semaphore would stay taken and every later Speak thread
                // would block for good.
                ReleaseAudioFocus();
            }
        }

        public void OnUtteranceCompleted()
        {
            ReleaseAudioFocus();
        }

        private void ObtainAudioFocus()
        {
            this.LogDebug($"{nameof(AndroidSpeechService)}.{nameof(ObtainAudioFocus)}()");
            
            this.LogDebug($"{nameof(AndroidSpeechService)}.{nameof(ObtainAudioFocus)}(): Semaphore count - {_semaphore.CurrentCount}");
            // Waits until the previous announcement has released the slot.
            _semaphore.Wait();
            this.LogDebug($"{nameof(AndroidSpeechService)}.{nameof(ObtainAudioFocus)}(): Semaphore obtained");

            AudioFocusRequest result;

            // API 26 and above request focus with an AudioFocusRequestClass object, kept in the
            // field so the same request can later be abandoned. Older versions request focus on
            // the music stream.
            if ((int) Build.VERSION.SdkInt >= 26)
            {
                // https://developer.android.com/guide/topics/media-apps/audio-focus
                // https://developer.android.com/guide/topics/media-apps/audio-attributes
                var audioAttributes = new AudioAttributes.Builder()
                    .SetUsage(AudioUsageKind.AssistanceNavigationGuidance)
                    .SetContentType(AudioContentType.Speech)
                    .SetLegacyStreamType(Stream.Music)
                    .Build();

                _audioFocusRequestClass = new AudioFocusRequestClass.Builder(AudioFocus.GainTransientMayDuck)
                    .SetAudioAttributes(audioAttributes)
                    .Build();

                result = _audioManager.RequestAudioFocus(_audioFocusRequestClass);
            }
            else
            {
                result = _audioManager.RequestAudioFocus(null, Stream.Music, AudioFocus.GainTransientMayDuck);
            }

            // A refused request is only logged; the announcement still goes ahead and the
            // semaphore stays held.
            if (result != AudioFocusRequest.Granted)
            {
                this.LogError(null, $"{nameof(AndroidSpeechService)}.{nameof(ObtainAudioFocus)}(): Could not obtain AudioFocusRequest");
            }
        }

        private void ReleaseAudioFocus()
        {
            this.LogDebug($"{nameof(AndroidSpeechService)}.{nameof(ReleaseAudioFocus)}()");

            // Shutting the engine down here is why the next Speak creates a new one.
            if (_speaker != null)
            {
                _speaker.Shutdown();
                _speaker.Dispose();
                _speaker = null;
            }

            _text = null;

            if ((int) Build.VERSION.SdkInt >= 26)
            {
                _audioManager.AbandonAudioFocusRequest(_audioFocusRequestClass);
            }
            else
            {
                _audioManager.AbandonAudioFocus(null);
            }

            this.LogDebug($"{nameof(AndroidSpeechService)}.{nameof(ReleaseAudioFocus)}(): Semaphore count - {_semaphore.CurrentCount}");

            // The semaphore is released only while its slot is taken, so a second release cannot
            // push the count above its maximum of one. Such a second call could come from OnError
            // and OnDone both firing, and going past the maximum would make SemaphoreSlim throw
            // SemaphoreFullException.
            if (_semaphore.CurrentCount == 0)
            {
                _semaphore.Release();
            
                this.LogDebug($"{nameof(AndroidSpeechService)}.{nameof(ReleaseAudioFocus)}(): Semaphore released");
            }
        }
    }
}
