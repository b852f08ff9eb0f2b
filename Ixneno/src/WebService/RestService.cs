/*
 * Gives subclasses a generic JSON REST client. A subclass supplies BaseUrl and WebServiceMethod;
 * each call joins them as "BaseUrl/WebServiceMethod" and uses that as a format string for one
 * argument. One HttpClient serves every call on an instance. Caught request or JSON errors make
 * reads return an empty list or the default value, and writes return false.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Linq;

namespace Ixneno.WebService
{
    public abstract class RestService<T> : IRestService<T>
    {
        /// <summary>
        /// Created once in the constructor and reused by every request of this instance.
        /// </summary>
        HttpClient client;
        public abstract string BaseUrl { get; }
        public abstract string WebServiceMethod { get; }

        public RestService()
        {
            // A response body over 256000 bytes makes the buffered read throw, and the catch
            // blocks turn that into an empty or false result.
            client = new HttpClient()
            {
                MaxResponseContentBufferSize = 256000,
            };

        }
        public async Task<IList<T>> FindAsync(string parameters)
        {
            var uri = new Uri(string.Format(string.Format("{0}/{1}", BaseUrl, WebServiceMethod), parameters));

            var Items = new List<T>();
            try
            {
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // JSON "null" sets Items to null rather than an empty list.
                    Items = JsonConvert.DeserializeObject<List<T>>(content);
                }
            }
            catch (Exception ex)
            {
            }
            return Items;
        }

        public async Task<IList<T>> GetAllAsync()
        {
            // string.Empty fills any "{0}" placeholder with nothing, so this URL is the joined
            // path without the placeholder.
            var uri = new Uri(string.Format(string.Format("{0}/{1}", BaseUrl, WebServiceMethod), string.Empty));

            var Items = new List<T>();
            try
            {
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    Items = JsonConvert.DeserializeObject<List<T>>(content);
                }
            }
            catch (Exception ex)
            {
            }

            return Items;
        }

        public async Task<T> GetByIdAsyc(int id)
        {
            // The id fills the "{0}" placeholder, so "items/{0}" with 7 gives ".../items/7"; as in
            // FindAsync, a bad format throws before the try.
            var uri = new Uri(string.Format(string.Format("{0}/{1}", BaseUrl, WebServiceMethod), id));

            try
            {
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<T>(content);
                }
            }
            catch (Exception ex)
            {
            }
            // A failed fetch gives the default value, null for a class.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(new List<T>().FirstOrDefault()));
        }

        /// <summary>
        /// The default isNewItem = false applies only to calls typed as RestService; through
        /// IRestService the flag must be passed.
        /// </summary>
        public async Task<bool> SaveTodoItemAsync(T item,string id,bool isNewItem = false)
        {

            try
            {
                var json = JsonConvert.SerializeObject(item);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                HttpResponseMessage response = null;
                if (isNewItem)
                {
                    // POST fills the placeholder with id, while the PUT below fills it with an
                    // empty string.
                    var uri = new Uri(string.Format(string.Format("{0}/{1}", BaseUrl, WebServiceMethod), id));
                    response = await client.PostAsync(uri, content);
                }
                else
                {
                    var uri = new Uri(string.Format(string.Format("{0}/{1}", BaseUrl, WebServiceMethod), string.Empty));
                    response = await client.PutAsync(uri, content);
                }

                // True only for a success status; a failed request gives false below.
                return response.IsSuccessStatusCode;

            }
            catch (Exception ex)
            {
            }
            return false;
        }

        public async Task<bool> DeleteTodoItemAsync(string id)
        {
           

            try
            {
                // Built inside the try, so a bad format or URI yields false instead of throwing.
                var uri = new Uri(string.Format(string.Format("{0}/{1}", BaseUrl, WebServiceMethod), id));
                var response = await client.DeleteAsync(uri);
                // A failure status or a failed request gives false.
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
            }
            return false;


        }
    }
}
