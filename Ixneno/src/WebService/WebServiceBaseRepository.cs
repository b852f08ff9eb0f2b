/*
 * Generic base for repositories that read and post records over HTTP. A subclass supplies BaseUrl
 * and WebServiceMethod, and each call joins them as BaseUrl/WebServiceMethod. FindAsync and
 * PostAsync first turn a string dictionary into an escaped query string. The read methods parse
 * the JSON reply with Newtonsoft.Json into a list of T or a single T. Each call creates its own
 * HttpClient, and no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Ixneno.WebService
{
	public abstract class WebServiceBaseRepository<T> : IWebServiceRepository<T>
	{
		public abstract string BaseUrl { get; }
		public abstract string WebServiceMethod { get; }
		protected WebServiceBaseRepository()
		{
		}

		public async Task<IList<T>> FindAsync(Dictionary<string, string> parameters)
		{
			//iterate through parameter dictionary
			//and format query params
			var formattedParams = "";
			// A null dictionary throws here, before any request is sent.
			foreach (var keyValuePair in parameters)
			{
				// Values are escaped, so "a b" or "x&y" stay one value.
				formattedParams += $"{keyValuePair.Key}={WebUtility.UrlEncode(keyValuePair.Value)}&";
			}
			//remove ending ampersand
			if (formattedParams.Length > 0)
			{
				// Drops the trailing ampersand, so a=1 and b="x y" give "a=1&b=x+y". An empty
				// dictionary gives an empty string, and the URI then ends in a bare "?".
				formattedParams = formattedParams.Substring(0, formattedParams.Length - 1);
			}

			try
			{
				var client = new HttpClient();
				var uri = $"{BaseUrl}/{WebServiceMethod}?{formattedParams}";
				var json = await client.GetStringAsync(uri);

				return JsonConvert.DeserializeObject<IList<T>>(json);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

        public async Task<bool> PostAsync(Dictionary<string, string> parameters)
        {
            var formattedParams = "";
            foreach (var keyValuePair in parameters)
            {
                formattedParams += $"{keyValuePair.Key}={WebUtility.UrlEncode(keyValuePair.Value)}&";
            }
            //remove ending ampersand
            if (formattedParams.Length > 0)
            {
                formattedParams = formattedParams.Substring(0, formattedParams.Length - 1);
            }

            try
            {
                // The same encoded pairs are sent both as the body and in the query string of the
                // URI.
                var content = new StringContent(formattedParams, Encoding.UTF8);

                var client = new HttpClient();
                var uri = $"{BaseUrl}/{WebServiceMethod}?{formattedParams}";
                var response = await client.PostAsync(uri, content);

                // Throws HttpRequestException on a non-success status, so true is returned only
                // after a 2xx reply.
                response.EnsureSuccessStatusCode();

                return true;
            }
            catch
            {
                throw;
            }
        }

		public async Task<IList<T>> GetAllAsync()
		{
			try
			{
				var client = new HttpClient();
				var uri = $"{BaseUrl}/{WebServiceMethod}";
				var json = await client.GetStringAsync(uri);
				return JsonConvert.DeserializeObject<IList<T>>(json);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public async Task<T> GetByIdAsycAsync(int id)
		{

			try
			{
				var client = new HttpClient();
				// Sends the id as the userId parameter and reads the reply as one T, not a list.
				var uri = $"{BaseUrl}/{WebServiceMethod}?userId={id}";
				var json = await client.GetStringAsync(uri);
				return JsonConvert.DeserializeObject<T>(json);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
	}
}
