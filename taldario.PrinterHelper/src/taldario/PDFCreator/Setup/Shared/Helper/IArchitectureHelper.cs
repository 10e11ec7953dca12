/*
 * Supplies the processor architecture whose name picks the driver folder to install.
 */
namespace taldario.PDFCreator.Setup.Shared.Helper
{
    public interface IArchitectureHelper
    {
        System.Runtime.InteropServices.Architecture GetArchitecture();
    }
}
