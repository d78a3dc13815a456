namespace DRALETO.DTOs {
    /// <summary>
    /// Outcome of a call to the web API; Message carries the server's or the client's reason
    /// when the call failed.
    /// </summary>
    public class MobileAppResult
    {
        public bool WasSuccessful { get; set; }
        public string Message { get; set; }

        public static MobileAppResult Success()
        {
            return new MobileAppResult { WasSuccessful = true };
        }

        public static MobileAppResult Fail(string message = null)
        {
            return new MobileAppResult { WasSuccessful = false, Message = message };
        }
    }

    /// <summary>
    /// Outcome of a call to the web API that answers with Data.
    /// </summary>
    public class MobileAppResult<T> : MobileAppResult
    {
        public T Data { get; set; }

        public static MobileAppResult<T> Success(T data)
        {
            return new MobileAppResult<T> { WasSuccessful = true, Data = data };
        }

        public static new MobileAppResult<T> Fail(string message = null)
        {
            return new MobileAppResult<T> { WasSuccessful = false, Message = message };
        }
    }
}
