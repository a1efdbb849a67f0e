/*
 * Three outcome values, with Denied kept separate from Failed.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Messages
{
    public enum Result
    {
        Success,
        Failed,
        Denied
    }
}
