namespace WelvoTec.WelneNor.Common.AppObjects
{
    /// <summary>
    /// Named as the API's DeviceType, into which it is parsed by name.
    /// </summary>
    public enum DeviceType
    {
        Unknown,
        AppleiOS,
        Android,
        WindowsMobile
    }
}
