using System;

namespace DRALETO.Services.GoogleAuth
{
    /// <summary>
    /// The Google account a sign-in returned.
    /// </summary>
    public class GoogleUser
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }

    /// <summary>
    /// Outcome of a Google sign-in, raised as an event.
    /// </summary>
    public class GoogleClientResultEventArgs<T> : EventArgs
    {
        public T Data { get; set; }
        public GoogleActionStatus Status { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Outcome of a Google sign-in, returned from a call.
    /// </summary>
    public class GoogleResponse<T>
    {
        public T Data { get; set; }
        public GoogleActionStatus Status { get; set; }
        public string Message { get; set; }
    }

    public class GoogleClientErrorEventArgs : EventArgs
    {
        public GoogleClientErrorType Error { get; set; }
        public string Message { get; set; }
    }
}
