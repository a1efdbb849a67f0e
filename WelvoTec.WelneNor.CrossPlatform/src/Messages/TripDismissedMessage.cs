/*
 * Carries an optional dismissed timetable. The parameterless constructor leaves SelectedTimetable
 * null and the favourite flag false, while the other constructor defaults the flag to true.
 */
using WelvoTec.WelneNor.CrossPlatform.ViewModels;

namespace WelvoTec.WelneNor.CrossPlatform.Messages
{
  public class TripDismissedMessage
  {
    public const string MessageName = "TripDismissedMessage";

    public TripDismissedMessage()
    {
    }

    public TripDismissedMessage(SearchItemViewModel selectedRoute, bool selectedTimetableIsFavourite = true)
    {
      SelectedTimetable = selectedRoute;
      SelectedTimetableIsFavourite = selectedTimetableIsFavourite;
    }

    public SearchItemViewModel SelectedTimetable { get; }
    public bool SelectedTimetableIsFavourite { get; }
  }
}
