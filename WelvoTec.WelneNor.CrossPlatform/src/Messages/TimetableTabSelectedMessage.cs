/*
 * Carries the timetable selected in a tab and whether it is a favourite. Both values are fixed at
 * construction.
 */
using WelvoTec.WelneNor.CrossPlatform.ViewModels;

namespace WelvoTec.WelneNor.CrossPlatform.Messages
{
  public class TimetableTabSelectedMessage
  {
    public const string MessageName = "TimetableTabSelectedMessage";

    /// <summary>
    /// Callers that omit the flag mark the timetable as a favourite.
    /// </summary>
    public TimetableTabSelectedMessage(SearchItemViewModel selectedRoute, bool selectedTimetableIsFavourite = true)
    {
      SelectedTimetable = selectedRoute;
      SelectedTimetableIsFavourite = selectedTimetableIsFavourite;
    }

    public SearchItemViewModel SelectedTimetable { get; }
    public bool SelectedTimetableIsFavourite { get; }
  }
}
