// Stands in for the user web service at DefaultSettings.BaseUrl, which cannot be had here:
// it keeps the users in memory and answers the requests of RestService and
// WebServiceBaseRepository on the resource "user". Each user is a map of fields to text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;

namespace UserService
{
    public static class UserServiceApp
    {
        /// <summary>
        /// Builds the app without starting it; after StartAsync, app.Urls holds the bound address
        /// (also when given port 0).
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            var app = WebApplication.CreateBuilder(args).Build();
            var users = new List<Dictionary<string, string>>();
            var lastId = 0;

            // GET user/5 gives one user; GET user?userId=5 (the id alone) too; any other query
            // gives the list of the users whose fields equal all the query's fields.
            app.MapGet("/user/{id?}", (string id, HttpRequest request) =>
            {
                var fields = request.Query.ToDictionary(q => q.Key == "userId" ? "Id" : q.Key, q => q.Value.ToString());
                if (id != null)
                {
                    fields = new Dictionary<string, string> { { "Id", id } };
                }
                List<Dictionary<string, string>> found;
                lock (users)
                {
                    found = users.Where(u => fields.All(f => u.TryGetValue(f.Key, out var value) && value == f.Value)).ToList();
                }
                if (fields.Count == 1 && fields.ContainsKey("Id"))
                {
                    return found.Count == 0 ? Results.NotFound() : Results.Ok(found[0]);
                }
                return Results.Ok(found);
            });

            // POST takes a JSON body or form fields (a=1&b=2) and gives the user its new Id.
            app.MapPost("/user/{id?}", async (HttpRequest request) =>
            {
                var user = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (request.HasJsonContentType())
                {
                    foreach (var field in await request.ReadFromJsonAsync<Dictionary<string, string>>())
                    {
                        user[field.Key] = field.Value;
                    }
                }
                else
                {
                    foreach (var field in QueryHelpers.ParseQuery(await new StreamReader(request.Body).ReadToEndAsync()))
                    {
                        user[field.Key] = field.Value.ToString();
                    }
                }
                lock (users)
                {
                    user["Id"] = (++lastId).ToString();
                    users.Add(user);
                }
                return Results.Created("/user/" + user["Id"], user);
            });

            // PUT replaces the user whose Id the JSON body holds.
            app.MapPut("/user/{id?}", async (HttpRequest request) =>
            {
                var user = new Dictionary<string, string>(await request.ReadFromJsonAsync<Dictionary<string, string>>(), StringComparer.OrdinalIgnoreCase);
                lock (users)
                {
                    var index = users.FindIndex(u => user.TryGetValue("Id", out var id) && u["Id"] == id);
                    if (index < 0)
                    {
                        return Results.NotFound();
                    }
                    users[index] = user;
                }
                return Results.Ok(user);
            });

            app.MapDelete("/user/{id}", (string id) =>
            {
                lock (users)
                {
                    return users.RemoveAll(u => u["Id"] == id) == 0 ? Results.NotFound() : Results.Ok();
                }
            });
            return app;
        }
    }
}
