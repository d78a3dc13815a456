/*
 * Local storage wrappers for password recovery records. Each one hands the call to
 * BO.AUTH_RECOVER_PASSWORD and packs the outcome into a Response. Every method catches any
 * exception, marks it INTERNAL_SERVER_ERROR and keeps the exception in response.ex. Callers
 * therefore read the Response instead of catching exceptions. GetAUTH_RECOVER_PASSWORD puts one
 * record in item, and GetAUTH_RECOVER_PASSWORDs puts all records in itemList.
 */
using DRALETO.DTO;
using DRALETO.DTO.Extensions;
using System;
using DRALETO.Domain;

namespace DRALETO.DataAccessLayer
{
    public partial class SQLiteLocalStorage
    {
        #region AUTH_RECOVER_PASSWORD

        /// <summary>
        /// Delete AUTH_RECOVER_PASSWORD.
        /// </summary>
        /// <param name="item">Object to Delete.</param>
        /// <returns>Result</returns> 
        public Response DeleteAUTH_RECOVER_PASSWORD(AUTH_RECOVER_PASSWORD item)
        {
            var response = new Response();

            try
            {
                // Only RECOVERPASS_ID is used, so just the key of item must be set. A null item
                // throws here and is reported as an error rather than thrown.
                BO.AUTH_RECOVER_PASSWORD.DeleteAUTH_RECOVER_PASSWORD(item.RECOVERPASS_ID);
                response.StatusCode = ResponseStatusCode.OK;
            }
            catch (Exception e)
            {
                // The exception is stored rather than rethrown, so the caller decides how to
                // react.
                response.StatusCode = ResponseStatusCode.INTERNAL_SERVER_ERROR;
                response.ex = e;
            }
            return response;
        }

        /// <summary>
        /// Save AUTH_RECOVER_PASSWORD.
        /// </summary>
        /// <param name="item">Object to Save</param>
        /// <returns>Result</returns> 
        public Response SaveAUTH_RECOVER_PASSWORD(AUTH_RECOVER_PASSWORD item)
        {
            var response = new Response();
            try
            {
                var resp = BO.AUTH_RECOVER_PASSWORD.Save(item);
                // A non-null result from Save is taken as the record's id and written back into
                // item. After saving a new record, the caller's object therefore carries its
                // stored key.
                if (resp != null) item.RECOVERPASS_ID = (long)resp;
            }
            catch (Exception e)
            {
                response.StatusCode = ResponseStatusCode.INTERNAL_SERVER_ERROR;
                response.ex = e;
            }
            return response;
        }

        public Response GetAUTH_RECOVER_PASSWORD(long? itemId)
        {
            var response = new Response();
            try
            {
                // itemId is passed through unchanged, including null. If GetByID throws, item is
                // not assigned.
                response.item = BO.AUTH_RECOVER_PASSWORD.GetByID(itemId);
            }
            catch (Exception e)
            {
                response.StatusCode = ResponseStatusCode.INTERNAL_SERVER_ERROR;
                response.ex = e;
            }

            return response;
        }

        public Response GetAUTH_RECOVER_PASSWORDs()
        {
            var response = new Response();
            try
            {
                // If GetAll throws, itemList is not assigned, so callers should check StatusCode
                // before reading it.
                response.itemList = BO.AUTH_RECOVER_PASSWORD.GetAll();
            }
            catch (Exception e)
            {
                response.StatusCode = ResponseStatusCode.INTERNAL_SERVER_ERROR;
                response.ex = e;
            }
            return response;
        }
        #endregion
    }
}
