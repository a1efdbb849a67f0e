
/*
 * Pairs a registration Result with an error message. The constructor sets both, and both stay
 * publicly settable.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Messages
{
  public class RemoteNotificationRegistrationResult
  {
    public RemoteNotificationRegistrationResult(Result result, string errorMessage)
    {
      Result = result;
      ErrorMessage = errorMessage;
    }

    public string ErrorMessage { get; set; }

    public Result Result { get; set; }
  }
}
