using System;
using System.Collections;

namespace DRALETO.Domain
{
    /// <summary>
    /// Outcome of a local storage call: the record or records read, or the exception that ended it.
    /// StatusCode starts as OK.
    /// </summary>
    public class Response
    {
        public ResponseStatusCode StatusCode { get; set; }
        public Exception ex { get; set; }
        public object item { get; set; }
        public IList itemList { get; set; }
    }

    public enum ResponseStatusCode
    {
        OK,
        INTERNAL_SERVER_ERROR
    }
}
