namespace DRALETO.Mobile.Models
{
    /// <summary>
    /// Outcome of a step the app takes itself, such as starting a sign-in.
    /// </summary>
    public class ActionResult
    {
        public bool WasSuccessful { get; set; }
        public string Message { get; set; }

        public static ActionResult Success(string message)
        {
            return new ActionResult { WasSuccessful = true, Message = message };
        }

        public static ActionResult Fail(string message)
        {
            return new ActionResult { WasSuccessful = false, Message = message };
        }
    }
}
