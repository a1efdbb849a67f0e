/*
 * Turns titles and messages into spoken announcements, first rewriting short street and place
 * forms into full words so a screen reader or speech engine reads them whole. Subclasses supply
 * the platform screen-reader calls, and this base chooses between those calls and a plain speech
 * service. AnnounceText uses the screen reader only when it is on and the app is in the
 * foreground, and otherwise uses ISpeechService. AccessibilityAnnouncement in this base goes
 * straight to the screen-reader path without that check. Every route passes its text through
 * ExpandAbbreviations, which reads the shared table filled once in the constructor.
 */
using System.Collections.Generic;
using WelvoTec.WelneNor.Common.Interfaces;

namespace WelvoTec.WelneNor.CrossPlatform.Platform
{
    /// <summary>
    /// Some operations are unique to each platform
    ///
    /// </summary>
    public abstract class CrossAccessibilityAnnouncer : IAccessibilityAnnouncer
    {
        protected readonly ISpeechService _speechService;
        
        protected readonly IPlatformInformation _platformInformation;

        /// <summary>
        /// Keys are lower-case and are matched only as whole tokens with a space on each side. The
        /// table is built once per instance and is only read after that.
        /// </summary>
        protected readonly Dictionary<string, string> AbbreviationsStandsFor;

        protected CrossAccessibilityAnnouncer(ISpeechService speechService, IPlatformInformation platformInformation)
        {
            _speechService = speechService;
            _platformInformation = platformInformation;

            AbbreviationsStandsFor = new Dictionary<string, string>
            {
                {"dr", "drive"},
                {"blvd", "boulevard"},
                {"st", "street"},
                {"rd", "road"},
                {"ln", "lane"},
                {"cnr", "corner"},
                {"cl", "close"},
                {"ck", "creek"},
                {"ct", "court"},
                {"esp", "esplanade"},
                {"ave", "avenue"},
                {"arc", "arcade"},
                {"hwy", "highway"},
                {"jn", "junction"},
                {"mt", "mount"},
                {"pde", "parade"},
                {"pk", "park"},
                {"pl", "place"},
                {"pt", "point"},
                {"rw", "row"},
                {"tce", "terrace"},
                {"upr", "upper"},
                {"lr", "lower"},
                {"'n'", "and"},
                {"n", "and"},
                {"sq", "square"},
                {"seq", "south east queensland"},
                {"nth", "north"},
                {"sth", "south"},
                {"qld", "queensland"},
                {"qpac", "queensland performing arts center" },
                {"slsc", "surf life saving club" },
                {"toowong", "too wong" },
            };
        }
        public abstract void AccessibilityLayoutChanged();

        public abstract bool IsVoiceOverEnabled();

        public virtual void AccessibilityAnnouncement(string title, string text)
        {
            // Title and text are expanded separately before the platform call. Unlike
            // AnnounceText, this makes no foreground or screen-reader check.
            AnnounceTextToVoiceover(ExpandAbbreviations(title), ExpandAbbreviations(text));
        }

        public virtual void AccessibilityAnnouncement(string title, string text, System.Action callback)
        {
            AccessibilityAnnouncement(title, text);
        }

        /// <summary>
        /// Announce an accessible message by speech sybthesizer when voice over is off or in the background
        /// </summary>
        /// <param name="text">message to be announced</param>
        public virtual void AnnounceText(string text)
        {
            var message = ExpandAbbreviations(text);

            // ios will produce a native error if attempting to perform accessibility announcements when the app is in the background
            // https://developer.apple.com/forums/thread/66062
            if (IsVoiceOverEnabled() && _platformInformation.IsInForeground())
            {
                // Passes an empty title, so only the expanded message reaches the platform call.
                AnnounceTextToVoiceover(string.Empty, message);
            }
            else
            {
                _speechService.Speak(message);
            }
        }

        /// <summary>
        /// Announce text to voiceover on ios and android
        /// </summary>
        /// <param name="title"></param>
        /// <param name="text"></param>
        protected abstract void AnnounceTextToVoiceover(string title, string text);

        public abstract bool ForceAccessibilityFocus(object control);

        public abstract void SetAccessibilityViewIsModal(object control);

        /// <summary>
        /// Pads the message with a space at each end and puts spaces around commas, so every word
        /// is bounded by spaces, including the first word, the last word and a word followed by a
        /// comma. Then, for each table key found as a space-bounded token, it replaces every such
        /// token. When any key matches, the returned text is lower-cased, and the padding stays.
        /// Example: "Main St, Qld" becomes " Main St ,  Qld ", then " main street ,  qld ", then "
        /// main street ,  queensland ".
        /// </summary>
        protected string ExpandAbbreviations(string message)
        {
            message = PadWithSpace(message);
            message = message.Replace(",", " , ");

            foreach (var abbreviation in AbbreviationsStandsFor.Keys)
            {
                var abbreviationForSearch = PadWithSpace(abbreviation).ToLower();

                // The search compares lower-cased text, so "ST" and "st" both match. The comma
                // step above is what lets "St," match " st ".
                if (message.ToLower().Contains(abbreviationForSearch))
                {
                    // Always succeeds, because the key comes from this same dictionary's Keys.
                    if (AbbreviationsStandsFor.TryGetValue(abbreviation, out var replacementAbbreviation))
                    {
                        var replacementAbbreviationForSearch = PadWithSpace(replacementAbbreviation).ToLower();
                        // Replace swaps every non-overlapping occurrence at once. Lower-casing
                        // here makes later searches and the returned text lower-case.
                        message = message.ToLower().Replace(abbreviationForSearch, replacementAbbreviationForSearch);
                    }
                }
            }

            return message;
        }

        /// <summary>
        /// Used on the message and on both keys and values so that matches stay whole-word: " st "
        /// does not match inside " street ".
        /// </summary>
        protected string PadWithSpace(string item)
        {
            return $" {item} ";
        }
    }
}
