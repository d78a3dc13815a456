using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using DRALETO.DTOs;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Config;
using DRALETO.Mobile.Services;
using Newtonsoft.Json;

namespace DRALETO.Mobile.Api
{
    /// <summary>
    /// Calls the web API with JSON bodies over one shared HttpClient, signed with the signed-in
    /// user's token. A 2xx answer gives Success with the body, any other answer Fail with the
    /// server's Message, and a call that throws is reported and gives Fail with its message.
    /// </summary>
    public class BaseApiCalls
    {
        private static readonly HttpClient _httpClient = new HttpClient();
        protected readonly TelemetryService _telemetryService;

        public BaseApiCalls(TelemetryService telemetryService)
        {
            _telemetryService = telemetryService;
        }

        /// <summary>
        /// The app language content is asked for in.
        /// </summary>
        protected static string Language => Application.Settings.Language;

        protected Task<MobileAppResult<T>> Get<T>(string route)
        {
            return Send<T>(HttpMethod.Get, route);
        }

        protected Task<MobileAppResult<T>> Post<T>(string route, object body = null)
        {
            return Send<T>(HttpMethod.Post, route, body);
        }

        protected Task<MobileAppResult> Post(string route, object body)
        {
            return Send(HttpMethod.Post, route, body);
        }

        /// <summary>
        /// For calls answered with a MobileAppResult; an empty 2xx answer counts as Success.
        /// </summary>
        protected async Task<MobileAppResult> Send(HttpMethod method, string route, object body = null)
        {
            var result = await Send<MobileAppResult>(method, route, body);
            return result.WasSuccessful ? result.Data ?? MobileAppResult.Success() : MobileAppResult.Fail(result.Message);
        }

        /// <summary>
        /// A relative route goes to the configured base address; an absolute one (a sign-in
        /// provider's) is signed with bearerToken instead of the user's token.
        /// </summary>
        protected async Task<MobileAppResult<T>> Send<T>(HttpMethod method, string route, object body = null, string bearerToken = null)
        {
            try
            {
                var request = new HttpRequestMessage(method, new Uri(new Uri(Configuration.CurrentConfiguration.BaseApiUrl), route));
                var token = bearerToken ?? JsonConvert.DeserializeObject<UserTokenDto>(Application.Settings.Authentication.Token)?.Token;
                if (!string.IsNullOrEmpty(token))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }
                if (body != null)
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                }

                using (var response = await _httpClient.SendAsync(request))
                {
                    var text = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        return MobileAppResult<T>.Success(JsonConvert.DeserializeObject<T>(text));
                    }

                    return MobileAppResult<T>.Fail(JsonConvert.DeserializeObject<MobileAppResult>(text)?.Message ?? response.ReasonPhrase);
                }
            }
            catch (Exception ex)
            {
                _telemetryService.ReportHandledException(ex);
                return MobileAppResult<T>.Fail(ex.Message);
            }
        }
    }
}
