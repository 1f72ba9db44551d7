/*
 * Decides whether this computer is licensed. While the stored HeartBeat is still in the future and
 * GoToServer is false, it answers authorised without a network call. Otherwise it sends a GET with
 * CID and CNAME headers and a 25-second timeout, then deserialises the JSON body into APIResponse.
 * A non-OK status or any exception gives an unauthorised response with a message. The finally
 * block stores a new encrypted HeartBeat, now plus result.HeartBeat minutes, and the expiry ticks,
 * which opens the next offline window.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SAF_T.Models;

namespace SAF_T.Common.Helpers
{
    public class HttpHelper
    {
        private static string BASE_URL = "http://test.api.licensing.example/";
        private const string CNAME = "";

        public static async Task<APIResponse> IsComputerAuthorised(string CID, Configuration Configuration,
            bool GoToServer = false)
        {
            APIResponse result = null;
            // This early return sits outside the try, so its finally does not run and the cached
            // HeartBeat is left unchanged.
            if (Configuration != null && !Configuration.IsAuthorisationRequired() && !GoToServer)
            {
                return new APIResponse { IsAuthorised = true, ExpiryDate = null };
            }

            try
            {
                var Client = new HttpClient
                {
                    Timeout = new TimeSpan(0, 0, 25),
                    BaseAddress = new Uri(BASE_URL),
                    DefaultRequestHeaders =
                    {
                        { "CID", CID },
                        { "CNAME", CNAME }
                    }
                };
                var data = await Client.GetAsync(BASE_URL + "licensing/IsComputerAuthorised");
                if (data.StatusCode != HttpStatusCode.OK)
                {
                    result = new APIResponse { IsAuthorised = false, ExpiryDate = null, Message = "Nu s-a putut conecta la server!" };
                    return result;
                }

                var serializedData = await data.Content.ReadAsStringAsync();
                result = (APIResponse)JsonConvert.DeserializeObject(serializedData, typeof(APIResponse));
                return result;
            }
            catch (Exception)
            {
                var dict = new Dictionary<string, string>();
                dict.Add("ApiError", CID + "*****");
                result = new APIResponse { IsAuthorised = false, ExpiryDate = null, Message = "Nu s-a putut conecta la server!" };
                return result;
            }
            finally
            {
                // Also runs for the failure responses built above, since they are non-null. A null
                // deserialisation result stores nothing.
                if (Configuration != null && result != null)
                {
                    Configuration.SetConfigurationKey(ConfigKeys.HeartBeat,
                        CryptoHelper.Encrypt(DateTime.Now.AddMinutes(result.HeartBeat).ToString("yyyy-MM-dd-HH-mm-ss")));
                    if (result.ExpiryDate != null)
                    {
                        // Stored as a tick count string, not as a formatted date.
                        Configuration.SetConfigurationKey(ConfigKeys.ExpiryDate, result.ExpiryDate.Value.Ticks.ToString());
                    }
                }
            }
        }
    }
}
