/*
 * Forwards each call unchanged to the matching AutomationProperties setter, so view code can set
 * an element's accessible name, help text and accessibility-tree membership as methods called on
 * the element itself.
 */
namespace Xamarin.Forms
{
    /// <summary>
    /// Sets the AutomationProperties read by screen readers; null clears a value.
    /// </summary>
    public static class AutomationPropertiesExtensions
    {
        public static void SetAutomationPropertiesName(this BindableObject element, string name) => AutomationProperties.SetName(element, name);

        public static void SetAutomationPropertiesHelpText(this BindableObject element, string helpText) => AutomationProperties.SetHelpText(element, helpText);

        public static void SetAutomationPropertiesIsInAccessibleTree(this BindableObject element, bool? isInAccessibleTree) => AutomationProperties.SetIsInAccessibleTree(element, isInAccessibleTree);
    }
}
