namespace WelvoTec.WelneNor.Data.Models
{
    /// <summary>
    /// What a stored stop alarm and a stored trip announcer have in common.
    /// </summary>
    public interface IActiveAlertAnnouncerBase
    {
    }
}
