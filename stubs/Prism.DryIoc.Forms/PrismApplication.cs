// Stand-in for Prism.DryIoc.Forms (Prism.DryIoc): the Prism application on the DryIoc container.
using Prism.Ioc;

namespace Prism.DryIoc
{
    /// <summary>
    /// The application base named by App.xaml; its container is a DryIocContainerExtension.
    /// </summary>
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication(IPlatformInitializer initializer, bool setFormsDependencyResolver) : base(initializer, setFormsDependencyResolver)
        {
        }

        protected override IContainerExtension CreateContainerExtension() => new DryIocContainerExtension();
    }
}
