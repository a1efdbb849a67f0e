/*
 * Shows and dismisses the journey planner and timetable pickers; each one reports the chosen
 * option and date to doneAction as a tuple.
 */
using System;
using System.Threading.Tasks;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IPopupService
    {
        Task ShowJourneyPlannerPicker(
            string selectedTimeOption,
            DateTime selectedDateTime,
            Action<Tuple<string, DateTime>> doneAction);

        Task DismissJourneyPlannerPicker();

        /// <summary>
        /// Unlike the journey planner picker, this one takes no starting time option, only a date.
        /// </summary>
        Task ShowTimetablePicker(
            DateTime selectedDateTime,
            Action<Tuple<string, DateTime>> doneAction);

        Task DismissTimetablePicker();
    }
}
