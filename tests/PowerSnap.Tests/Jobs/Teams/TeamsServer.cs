using System.Net;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PowerSnap.Tests.Jobs.Teams;

/// <summary>
/// Another user's side of a teams job, done by calling the stand-in server's operations directly as that user's app
/// would: a user saved, a sign-in token from /identity, and the teams operations with it.
/// </summary>
public sealed class TeamsServer : IDisposable
{
    private readonly HttpClient _http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
    private readonly string _origin = Environment.GetEnvironmentVariable("POWERSNAP_SERVER");

    public string UserId { get; private set; }

    public string Token { get; private set; }

    /// <summary>Saves a user with this phone and email and signs the user in.</summary>
    public async Task SignUpAsync(string phone, string firstName, string email)
    {
        var saved = await PostAsync("UserDetailsSave", new JsonObject
        {
            ["UserInfo"] = new JsonObject { ["Phone"] = phone, ["FirstName"] = firstName, ["LastName"] = "Tester", ["Email"] = email }
        });
        UserId = saved["Message"]["Body"]["UserInfo"]["UserId"].GetValue<string>();

        var verifier = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
        var challenge = Convert.ToBase64String(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        const string redirect = "powersnap://callback";
        var identity = $"{_origin}/identity/oauth2/default/v1";
        var authorize = await _http.GetAsync($"{identity}/authorize?client_id=powersnap-mobile&response_type=code&scope=openid"
            + $"&redirect_uri={Uri.EscapeDataString(redirect)}&login_hint={Uri.EscapeDataString(email)}&state=s&code_challenge={challenge}");
        var code = authorize.Headers.Location.Query.TrimStart('?').Split('&').First(p => p.StartsWith("code=")).Substring(5);
        var token = await _http.PostAsync($"{identity}/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "authorization_code", ["code"] = code, ["redirect_uri"] = redirect, ["code_verifier"] = verifier
        }));
        Token = (await token.Content.ReadFromJsonAsync<JsonObject>())["access_token"].GetValue<string>();
    }

    /// <summary>Posts an operation as this user ({"Message":{"Header":...,"Body":...}}) and returns the answer's JSON.</summary>
    public async Task<JsonNode> PostAsync(string operation, JsonObject body)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, $"{_origin}/api/{operation}")
        {
            Content = JsonContent.Create(new JsonObject
            {
                ["Message"] = new JsonObject { ["Header"] = new JsonObject { ["UserId"] = UserId }, ["Body"] = body }
            })
        };
        if (Token != null)
        {
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Token);
        }
        var response = await _http.SendAsync(request);
        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            return null;
        }
        var answer = JsonNode.Parse(await response.Content.ReadAsStringAsync());
        return answer is JsonValue text ? JsonNode.Parse(text.GetValue<string>()) : answer;
    }

    public void Dispose()
    {
        _http.Dispose();
    }
}
