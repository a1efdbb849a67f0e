/*
 * Shows one of two time-picker popups at a time, one with time-option buttons for journey planning
 * and one without them for timetables, and passes the chosen value to the caller's action. The
 * _isRunning flag makes a Show call return without doing anything while a popup is open, and makes
 * a dismiss call do nothing when no popup is open. The done and cancel commands of either popup go
 * through its dismiss method, which dismisses both popups.
 */
using System;
using System.Threading.Tasks;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using ReactiveUI;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    class PopupService : IPopupService
    {
        /// <summary>
        /// These fields are static, so each new PopupService replaces the popups held by earlier
        /// instances, while each instance keeps its own _isRunning flag.
        /// </summary>
        static TimeOptionPickerPopup _journeyPlannerPopup;
        static TimeOptionPickerPopup _timetablePopup;

        bool _isRunning = false;

        public PopupService()
        {
            _journeyPlannerPopup = new TimeOptionPickerPopup
            {
                Title = Strings.TimePicker_EditTravelTime_Title,
                ShowTimeOptionButtons = true,
            };
            _timetablePopup = new TimeOptionPickerPopup
            {
                Title = Strings.TimePicker_EditTravelTime_Title,
                ShowTimeOptionButtons = false,
            };
        }

        /// <summary>/// Dismisses all popups /// </summary>/// <returns>A Task.</returns>
        private async Task DismissAll()
        {
            await _journeyPlannerPopup.Dismiss();
            await _timetablePopup.Dismiss();            _isRunning = false;
        }

        public async Task ShowJourneyPlannerPicker(string selectedTimeOption, DateTime selectedDateTime, Action<Tuple<string, DateTime>> doneAction)
        {
            if (_isRunning)
            {
                return;
            }
            _isRunning = true;

            _journeyPlannerPopup.SelectedTimeOption = selectedTimeOption;
            _journeyPlannerPopup.SelectedDateTime = selectedDateTime;
            // The done command runs the caller's action first and dismisses afterwards, so the
            // action receives the selection before the popup closes.
            _journeyPlannerPopup.DoneCommand = ReactiveCommand.CreateFromTask((Tuple<string, DateTime> x) => {
                doneAction(x);
                return DismissJourneyPlannerPicker();
            });
            _journeyPlannerPopup.CancelCommand = ReactiveCommand.CreateFromTask(DismissJourneyPlannerPicker);
            await _journeyPlannerPopup.Show();
        }

        public async Task DismissJourneyPlannerPicker()
        {
            if (!_isRunning)
            {
                return;
            }
            // The flag is cleared before the dismissals are awaited, so a second dismiss call made
            // during that await returns early instead of dismissing again.
            _isRunning = false;

            await DismissAll();
        }

        public async Task ShowTimetablePicker(DateTime selectedDateTime, Action<Tuple<string, DateTime>> doneAction)
        {
            if (_isRunning)
            {
                return;
            }
            _isRunning = true;

            _timetablePopup.SelectedDateTime = selectedDateTime;
            _timetablePopup.DoneCommand = ReactiveCommand.CreateFromTask((Tuple<string, DateTime> x) => {
                doneAction(x);
                return DismissTimetablePicker();
            });
            _timetablePopup.CancelCommand = ReactiveCommand.CreateFromTask(DismissTimetablePicker);
            await _timetablePopup.Show();
        }

        public async Task DismissTimetablePicker()
        {
            if (!_isRunning)
            {
                return;
            }
            _isRunning = false;

            await DismissAll();
        }
    }
}
