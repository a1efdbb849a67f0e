/*
 * Three image categories, with Default as the zero value.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    public enum VehicleTypeImageCategory
    {
        Default,
        Pin,
        Service
    }    
}
