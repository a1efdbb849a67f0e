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
        FareTypes
    }
}
