/*
 * A watch companion service with two calls: one initializes a session, the other updates the kick
 * session.
 */
namespace DRALETO.Mobile.Services
{
    public interface IWatchAppService
    {
        void InitializeSession();
        void UpdateKickSession();
    }
}
