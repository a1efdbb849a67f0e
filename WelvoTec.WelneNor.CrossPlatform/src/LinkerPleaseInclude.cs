/*
 * Empty public class with only a parameterless constructor and no state.
 */
using System.Runtime.CompilerServices;

namespace WelvoTec.WelneNor.CrossPlatform
{
    public class LinkerPleaseInclude
    {
        public LinkerPleaseInclude()
        {}
    }
}
