namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
    /// <summary>
    /// Each member names one group of travel options, such as WalkSpeed or FareTypes.
    /// </summary>
    public enum TravelOptionType
    {
        VehicleTypes,
        WalkSpeed,
        WalkingDistance,
        ServiceTypes,
        FareTypes,
        // How each group's row behaves: transport modes are ticked in place, walk speed and
        // distance pick one choice, service and fare types pick several.
        Checkbox = VehicleTypes,
        Single = WalkSpeed,
        Toggle = WalkingDistance,
        Multi = ServiceTypes,
        Group = FareTypes
    }
}
