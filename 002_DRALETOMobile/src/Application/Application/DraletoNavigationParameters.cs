using Prism.Navigation;

namespace DRALETO.Mobile.Application.Application
{
    /// <summary>
    /// The same typed navigation parameters, for view models that reach them through an
    /// Application alias.
    /// </summary>
    public abstract class DraletoNavigationParameters<T> : DRALETO.Mobile.Application.DraletoNavigationParameters<T>
    {
        public DraletoNavigationParameters() { }

        public DraletoNavigationParameters(INavigationParameters parameters) : base(parameters) { }
    }
}
