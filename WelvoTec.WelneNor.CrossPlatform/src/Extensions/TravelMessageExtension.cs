/*
 * Shows a travel message in a confirmation dialog from the IoC-resolved dialog service. When the
 * message has a Url, the dialog offers to open it through the platform launcher.
 */
using System;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamvvm;

using Xamarin.Essentials;

namespace WelvoTec.WelneNor.CrossPlatform.Extensions
{
	public static class TravelMessageExtension
	{
		public static void OpenTravelMessageDetail(this TravelMessage message)
		{
			// Shows nothing for a null message or one without a title.
			if (message?.Title == null)
				return;

			var dialogService = XamvvmIoC.Resolve<IUserDialogService>();
            var buttonText = string.IsNullOrEmpty(message.Url) ? Strings.Prompt_OK_Title : Strings.Prompt_MoreInfo_Title;
            // Without a Url the button reads OK and confirming runs no action.
            var onConfirm = string.IsNullOrEmpty(message.Url) ? null : new Action(()=> 
			{
				Launcher.OpenAsync(new Uri(message.Url));
			});

			dialogService.Confirm(message.Title, message.Description, null, null, buttonText, onConfirm);
		}
	}
}
