namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
    /// <summary>
    /// How a travel option row behaves when tapped: Radio rows (the transport modes) are switched
    /// on and off in place, while every other type opens its submenu.
    /// </summary>
    public static class PlanTravelOptionType
    {
        public const TravelOptionType Radio = TravelOptionType.VehicleTypes;
    }
}
