/*
 * View model whose modal display mode can be read and set.
 */
using WelvoTec.WelneNor.CrossPlatform.ViewModels;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IModalViewModel
    {
        ModalDisplayMode DisplayMode { get; set; }
    }
}
