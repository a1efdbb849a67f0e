/*
 * Eleven modal display modes; declaration order fixes each integer, with Default as zero.
 */
namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
    public enum ModalDisplayMode
    {
        Default,
        Stop,
        Service,
        Home,
        Work,
        School,
        OtherDestination,
        FixedSelection,
        PlanFrom,
        PlanTo,
        Timetable
    }
}
