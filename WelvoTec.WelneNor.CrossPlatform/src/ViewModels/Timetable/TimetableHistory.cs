/*
 * Pairs a search item view model with a platform string.
 */
namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable
{
	public class TimetableHistory
	{
        public SearchItemViewModel ViewModel { get; set; }
        public string Platform { get; set; }

        public TimetableHistory()
		{
		}
	}
}
