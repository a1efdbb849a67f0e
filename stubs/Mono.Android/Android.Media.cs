// Stand-in for Mono.Android's Android.Media and Android.Speech.Tts: audio focus that is granted, ringtones
// that play, and a speech engine that says each utterance by keeping its text in TextToSpeech.Spoken.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Android.Media
{
    public enum AudioUsageKind
    {
        AssistanceNavigationGuidance = 12
    }

    public enum AudioContentType
    {
        Speech = 1
    }

    public enum Stream
    {
        Music = 3
    }

    public enum AudioFocus
    {
        Gain = 1,
        GainTransientMayDuck = 3
    }

    public enum AudioFocusRequest
    {
        Failed = 0,
        Granted = 1
    }

    public enum RingtoneType
    {
        Alarm = 4
    }

    public class AudioAttributes : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder SetUsage(AudioUsageKind usage) => this;
            public Builder SetContentType(AudioContentType contentType) => this;
            public Builder SetLegacyStreamType(Stream streamType) => this;
            public AudioAttributes Build() => new AudioAttributes();
        }
    }

    public class AudioFocusRequestClass : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder(AudioFocus focusGain)
            {
            }

            public Builder SetAudioAttributes(AudioAttributes attributes) => this;
            public AudioFocusRequestClass Build() => new AudioFocusRequestClass();
        }
    }

    public class AudioManager : Java.Lang.Object
    {
        public interface IOnAudioFocusChangeListener : Runtime.IJavaObject
        {
        }

        public bool HasFocus { get; private set; }

        /// <summary>
        /// Focus is always granted, and no focus-change listener is ever called; on a device a
        /// request can fail.
        /// </summary>
        public AudioFocusRequest RequestAudioFocus(AudioFocusRequestClass focusRequest) => Request();

        public AudioFocusRequest RequestAudioFocus(IOnAudioFocusChangeListener l, Stream streamType, AudioFocus durationHint) => Request();

        public AudioFocusRequest AbandonAudioFocusRequest(AudioFocusRequestClass focusRequest) => Abandon();

        public AudioFocusRequest AbandonAudioFocus(IOnAudioFocusChangeListener l) => Abandon();

        AudioFocusRequest Request()
        {
            HasFocus = true;
            return AudioFocusRequest.Granted;
        }

        AudioFocusRequest Abandon()
        {
            HasFocus = false;
            return AudioFocusRequest.Granted;
        }
    }

    public class Ringtone : Java.Lang.Object
    {
        public bool IsPlaying { get; private set; }

        public void Play() => IsPlaying = true;

        public void Stop() => IsPlaying = false;
    }

    public static class RingtoneManager
    {
        public static Net.Uri GetDefaultUri(RingtoneType type) => new Net.Uri();

        public static Ringtone GetRingtone(Content.Context context, Net.Uri ringtoneUri) => new Ringtone();
    }
}

namespace Android.Speech.Tts
{
    public enum OperationResult
    {
        Error = -1,
        Success = 0
    }

    public enum QueueMode
    {
        Flush = 0,
        Add = 1
    }

    public abstract class UtteranceProgressListener : Java.Lang.Object
    {
        public abstract void OnStart(string utteranceId);
        public abstract void OnDone(string utteranceId);
        public abstract void OnError(string utteranceId);
    }

    public class TextToSpeech : Java.Lang.Object
    {
        UtteranceProgressListener _listener;

        public interface IOnInitListener : Runtime.IJavaObject
        {
            void OnInit(OperationResult status);
        }

        /// <summary>
        /// What the engine has said, in order.
        /// </summary>
        public static ConcurrentQueue<string> Spoken { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// As on a device, the engine reports that it is ready a moment after it is made.
        /// </summary>
        public TextToSpeech(Content.Context context, IOnInitListener listener) => Task.Delay(100).ContinueWith(_ => listener.OnInit(OperationResult.Success));

        public Java.Util.Locale Language { get; private set; }

        public int SetOnUtteranceProgressListener(UtteranceProgressListener listener)
        {
            _listener = listener;
            return 0;
        }

        public int SetPitch(float pitch) => 0;

        public int SetSpeechRate(float speechRate) => 0;

        public int SetLanguage(Java.Util.Locale loc)
        {
            Language = loc;
            return 0;
        }

        /// <summary>
        /// The queue mode and the params are ignored, so Flush drops nothing. OnStart and OnDone
        /// fire together on a pool thread right away, rather than as speech progresses.
        /// </summary>
        public OperationResult Speak(string text, QueueMode queueMode, OS.Bundle @params, string utteranceId)
        {
            Spoken.Enqueue(text);
            Task.Run(() =>
            {
                _listener?.OnStart(utteranceId);
                _listener?.OnDone(utteranceId);
            });
            return OperationResult.Success;
        }

        public OperationResult Speak(string text, QueueMode queueMode, IDictionary<string, string> @params) =>
            Speak(text, queueMode, null, @params != null && @params.TryGetValue("utteranceId", out var id) ? id : null);

        public void Shutdown()
        {
        }
    }
}
