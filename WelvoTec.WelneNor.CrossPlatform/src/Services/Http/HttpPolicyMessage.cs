/*
 * Exposes four static string labels, each holding its own field name, such as "Online" and
 * "Offline".
 */
using System;

namespace WelvoTec.WelneNor.CrossPlatform.Services.Http
{
    public class HttpPolicyMessage
    {
        public static String AccessToken = "AccessToken";
        public static String HalfOpen = "HalfOpen";
        public static String Online = "Online";
        public static String Offline = "Offline";
    }
}
