/*
 * Builds, in code, the view for one route group in the disruption list: a bold label showing the
 * group's route code above a repeater that lists its routes with service notices. The repeater
 * creates each item view through the nested notice template, which gets the page root and a chain
 * of ancestor objects, nearest first, made by Prepend. Colours are looked up on the page first,
 * then in application-wide resources.
 */
using System;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Common;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Common
{
    public partial class DisruptionListPage : BaseRxContentPage<DisruptionListViewModel>
    {
        private sealed partial class RouteGroupTemplate
        {
            internal object[] parentValues;

            internal DisruptionListPage root;

            internal object LoadDataTemplate()
            {
                var stackLayout = new StackLayout();

                var routeLabel = new Label
                {
                    Margin = new Thickness(20.0, 0.0, 0.0, 10.0),
                    FontAttributes = FontAttributes.Bold
                };
                routeLabel.SetBinding(Label.TextProperty, ".RouteCode");
                // The first resource applies in the light theme and the second in the dark theme.
                routeLabel.SetOnAppTheme<object>(Label.TextColorProperty, FindResource("light-text-alt"), FindResource("dark-header"));
                stackLayout.Children.Add(routeLabel);

                var repeaterControl = new RepeaterControl();
                repeaterControl.SetBinding(RepeaterControl.ItemsSourceProperty, "RoutesWithServiceNotices");

                var noticeTemplate = new RouteNoticeTemplate();
                var dataTemplate = new DataTemplate(noticeTemplate.LoadDataTemplate);
                // The notice template sees its nearest ancestors first: the data template, the
                // repeater and the stack layout, followed by this template's own parentValues.
                noticeTemplate.parentValues = Prepend(parentValues, dataTemplate, repeaterControl, stackLayout);
                noticeTemplate.root = root;
                repeaterControl.SetValue(RepeaterControl.ItemTemplateProperty, dataTemplate);
                stackLayout.Children.Add(repeaterControl);

                return stackLayout;
            }

            private object FindResource(string key)
            {
                // A key defined on the page takes priority over the same key in the application
                // resources.
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }

                return Application.Current.Resources[key];
            }

            private static object[] Prepend(object[] values, params object[] first)
            {
                // For example, values [a, b] with first [x, y, z] gives [x, y, z, a, b].
                var result = new object[first.Length + values.Length];
                Array.Copy(first, result, first.Length);
                Array.Copy(values, 0, result, first.Length, values.Length);
                return result;
            }

            internal sealed partial class RouteNoticeTemplate
            {
                internal object[] parentValues;

                internal DisruptionListPage root;
            }
        }
    }
}
