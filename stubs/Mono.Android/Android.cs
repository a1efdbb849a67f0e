// Stand-in for Mono.Android (Android's API): the types Forms.Init takes. The Android issue adds the rest.
namespace Android.Content
{
    public abstract partial class Context
    {
    }
}

namespace Android.OS
{
    public sealed partial class Bundle
    {
    }
}
