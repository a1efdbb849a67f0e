/*
 * Converts a push payload, given as a string dictionary, into a typed notification object, or null
 * when it cannot be used. A payload with "type_id" is dispatched on that type, and each type reads
 * its own extra keys. A payload without it falls back to a plain text notification built from
 * "alert".
 */
using System;
using System.Collections.Generic;
using PushNotificationType = WelvoTec.WelneNor.CrossPlatform.Notifications.NotificationType;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using Serilog;
namespace WelvoTec.WelneNor.CrossPlatform.Utility
{
    public class PushNotificationParser
    {
        public static BasePushNotification Parse(IDictionary<string, string> components)
        {
            components.TryGetValue("alert", out var alert);
            if (components.TryGetValue("type_id", out var typeString))
            {
                // The match ignores case, and a numeric string also parses even if it names no
                // defined member, which then ends in the default branch.
                if (!Enum.TryParse<PushNotificationType>(typeString, true, out var type))
                {
                    return null;
                }

                switch (type)
                {
                    case PushNotificationType.ServiceNotice:
                        {
                            // A missing "notice_id" key throws KeyNotFoundException and a
                            // non-numeric value throws FormatException; neither is caught here.
                            int noticeId = int.Parse(components["notice_id"]);
                            return new ServiceNoticePushNotification(alert, noticeId);
                        }
                    case PushNotificationType.Text:
                        {
                            return new TextPushNotification(alert);
                        }
                    case PushNotificationType.MarketResearch:
                        {
                            // All three keys must be present and "campaign_id" must be an integer,
                            // or this throws instead of returning null.
                            int campaignId = int.Parse(components["campaign_id"]);
                            string title = components["title"];
                            string url = components["url"];
                            return new MarketResearchNotification(campaignId, title, alert, url);
                        }
                    default:
                        {
                            Log.Error("No handler for push notification type {0}", type.ToString());
                            return null;
                        }
                }
            }
            else if (string.IsNullOrEmpty(alert))
            {
                // Without "type_id", an absent or empty alert leaves nothing to show, so no
                // notification is produced.
                return null;
            }
            else
            {
                return new TextPushNotification(alert);
            }

        }
    }
}
