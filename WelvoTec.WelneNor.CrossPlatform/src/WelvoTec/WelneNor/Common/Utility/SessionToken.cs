using System;

namespace WelvoTec.WelneNor.Common.Utility
{
    /// <summary>
    /// One token for the searches of a session. A search sends Use(); its results carry
    /// GetLastUsedToken() on to the journey they are planned in.
    /// </summary>
    public class SessionToken
    {
        private readonly string _token = Guid.NewGuid().ToString("N");
        private string _lastUsedToken;

        public string Use()
        {
            return _lastUsedToken = _token;
        }

        public string GetLastUsedToken()
        {
            return _lastUsedToken;
        }
    }
}
