// Stand-in server: the sign-in service (OAuth 2 / OpenID Connect with PKCE) that the login code calls, and GetTenantType that
// points the app at it. A plain stand-in: it signs in whoever asks (the login_hint email), issuing RS256-signed tokens.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public static class IdentityEndpoints
{
    const string ClientId = "powersnap-mobile";
    const string AuthorizationServerId = "default";
    static readonly TimeSpan AccessTokenLifetime = TimeSpan.FromHours(1);

    public static void Map(WebApplication app, RouteGroupBuilder api, ServerState state)
    {
        var key = RSA.Create(2048);
        var keyId = Guid.NewGuid().ToString("N")[..16];
        var codes = new Dictionary<string, JsonObject>();
        var refreshTokens = new Dictionary<string, JsonObject>();
        var identity = app.MapGroup("/identity/oauth2/{serverId}");

        // The tenant of the login: always this sign-in service; UserCreated tells whether the email is new to it.
        api.MapPost("/GetTenantType", (JsonObject request, HttpRequest http) =>
        {
            var email = Req.Str(Req.Body(request)["UserInfo"], "EMail");
            if (string.IsNullOrWhiteSpace(email) || !email.Contains('@'))
            {
                return Reply.PlainError("ERR_030", "Please enter a valid email address.");
            }
            bool created;
            lock (state.Lock)
            {
                created = !state.Subjects.ContainsKey(Req.Key(email));
                state.Subjects.TryAdd(Req.Key(email), Guid.NewGuid().ToString("N"));
            }
            return Reply.Plain(new
            {
                TenantDetails = new { TenantType = "Renvetor", ClientId, OrgUri = $"{Req.Origin(http)}/identity", AuthorizationServerId },
                UserCreated = created.ToString().ToLowerInvariant(),
                UserReActivated = "false"
            });
        });

        identity.MapGet("/.well-known/openid-configuration", (string serverId, HttpRequest http) =>
        {
            var issuer = Issuer(http, serverId);
            return Results.Json(new Dictionary<string, object>
            {
                ["issuer"] = issuer,
                ["authorization_endpoint"] = $"{issuer}/v1/authorize",
                ["token_endpoint"] = $"{issuer}/v1/token",
                ["userinfo_endpoint"] = $"{issuer}/v1/userinfo",
                ["end_session_endpoint"] = $"{issuer}/v1/logout",
                ["revocation_endpoint"] = $"{issuer}/v1/revoke",
                ["jwks_uri"] = $"{issuer}/v1/keys",
                ["response_types_supported"] = new[] { "code" },
                ["grant_types_supported"] = new[] { "authorization_code", "refresh_token" },
                ["subject_types_supported"] = new[] { "public" },
                ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
                ["scopes_supported"] = new[] { "openid", "profile", "email", "offline_access" },
                ["code_challenge_methods_supported"] = new[] { "S256" }
            });
        });

        identity.MapGet("/v1/keys", () =>
        {
            var parameters = key.ExportParameters(false);
            return Results.Json(new
            {
                keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = keyId, n = Base64Url(parameters.Modulus), e = Base64Url(parameters.Exponent) } }
            });
        });

        // Signs in the login_hint at once and sends the browser back to the app with a code.
        identity.MapGet("/v1/authorize", (HttpRequest http) =>
        {
            var query = http.Query;
            var redirectUri = query["redirect_uri"].ToString();
            if (query["client_id"] != ClientId || query["response_type"] != "code" || redirectUri.Length == 0)
            {
                return Results.BadRequest(new { error = "invalid_request" });
            }
            var code = Guid.NewGuid().ToString("N");
            var email = query["login_hint"].ToString();
            lock (state.Lock)
            {
                codes[code] = new JsonObject
                {
                    ["email"] = email.Length > 0 ? email : "agent@powersnap.example",
                    ["redirect_uri"] = redirectUri,
                    ["code_challenge"] = query["code_challenge"].ToString(),
                    ["nonce"] = query["nonce"].ToString(),
                    ["scope"] = query["scope"].ToString(),
                    ["expires"] = DateTime.UtcNow.AddMinutes(5)
                };
            }
            var separator = redirectUri.Contains('?') ? '&' : '?';
            return Results.Redirect($"{redirectUri}{separator}code={code}&state={Uri.EscapeDataString(query["state"].ToString())}");
        });

        identity.MapPost("/v1/token", async (string serverId, HttpRequest http) =>
        {
            var form = await http.ReadFormAsync();
            JsonObject grant;
            lock (state.Lock)
            {
                if (form["grant_type"] == "authorization_code")
                {
                    codes.Remove(form["code"].ToString(), out grant);
                    if (grant == null || grant["expires"].GetValue<DateTime>() < DateTime.UtcNow
                        || Req.Str(grant, "redirect_uri") != form["redirect_uri"]
                        || Base64Url(SHA256.HashData(Encoding.ASCII.GetBytes(form["code_verifier"].ToString()))) != Req.Str(grant, "code_challenge"))
                    {
                        grant = null;
                    }
                }
                else
                {
                    grant = form["grant_type"] == "refresh_token" ? refreshTokens.GetValueOrDefault(form["refresh_token"].ToString()) : null;
                    grant?.Remove("nonce");
                }
                if (grant == null || (form.ContainsKey("client_id") && form["client_id"] != ClientId))
                {
                    return Results.BadRequest(new { error = "invalid_grant" });
                }
            }
            var issuer = Issuer(http, serverId);
            var subject = Subject(state, Req.Str(grant, "email"));
            var now = DateTimeOffset.UtcNow;
            var accessToken = Sign(key, keyId, new JsonObject
            {
                ["iss"] = issuer, ["aud"] = "api://default", ["sub"] = subject, ["cid"] = ClientId, ["scp"] = Req.Str(grant, "scope"),
                ["iat"] = now.ToUnixTimeSeconds(), ["exp"] = now.Add(AccessTokenLifetime).ToUnixTimeSeconds(), ["jti"] = Guid.NewGuid().ToString("N")
            });
            var idToken = new JsonObject
            {
                ["iss"] = issuer, ["aud"] = ClientId, ["sub"] = subject, ["email"] = Req.Str(grant, "email"), ["email_verified"] = true,
                ["iat"] = now.ToUnixTimeSeconds(), ["exp"] = now.Add(AccessTokenLifetime).ToUnixTimeSeconds(), ["auth_time"] = now.ToUnixTimeSeconds(),
                ["at_hash"] = Base64Url(SHA256.HashData(Encoding.ASCII.GetBytes(accessToken))[..16])
            };
            if (!string.IsNullOrEmpty(Req.Str(grant, "nonce")))
            {
                idToken["nonce"] = Req.Str(grant, "nonce");
            }
            var refreshToken = form["grant_type"] == "refresh_token" ? form["refresh_token"].ToString() : Guid.NewGuid().ToString("N");
            lock (state.Lock)
            {
                state.AccessTokens[accessToken] = DateTime.UtcNow + AccessTokenLifetime;
                refreshTokens[refreshToken] = grant;
            }
            return Results.Json(new
            {
                token_type = "Bearer",
                expires_in = (int)AccessTokenLifetime.TotalSeconds,
                access_token = accessToken,
                id_token = Sign(key, keyId, idToken),
                refresh_token = refreshToken,
                scope = Req.Str(grant, "scope") ?? "openid profile offline_access email"
            });
        });

        identity.MapGet("/v1/userinfo", (HttpRequest http) =>
        {
            var token = http.Headers.Authorization.ToString().Split(' ').LastOrDefault() ?? "";
            if (!state.SignedIn(http))
            {
                return Results.Unauthorized();
            }
            var claims = JsonNode.Parse(Encoding.UTF8.GetString(FromBase64Url(token.Split('.')[1])));
            var subject = Req.Str(claims, "sub");
            string email;
            lock (state.Lock)
            {
                email = state.Subjects.FirstOrDefault(s => s.Value == subject).Key;
            }
            return Results.Json(new { sub = subject, email, email_verified = true, preferred_username = email });
        });

        identity.MapPost("/v1/revoke", async (HttpRequest http) =>
        {
            var form = await http.ReadFormAsync();
            lock (state.Lock)
            {
                state.AccessTokens.Remove(form["token"].ToString());
                refreshTokens.Remove(form["token"].ToString());
            }
            return Results.Ok();
        });

        identity.MapGet("/v1/logout", (HttpRequest http) =>
        {
            var back = http.Query["post_logout_redirect_uri"].ToString();
            return back.Length > 0 ? Results.Redirect(back) : Results.Ok();
        });
    }

    static string Issuer(HttpRequest http, string serverId) => $"{Req.Origin(http)}/identity/oauth2/{serverId}";

    static string Subject(ServerState state, string email)
    {
        lock (state.Lock)
        {
            if (!state.Subjects.TryGetValue(Req.Key(email), out var subject))
            {
                subject = Guid.NewGuid().ToString("N");
                state.Subjects[Req.Key(email)] = subject;
            }
            return subject;
        }
    }

    /// <summary>
    /// A JWT signed with RS256 (RSASSA-PKCS1-v1_5 over SHA-256).
    /// </summary>
    static string Sign(RSA key, string keyId, JsonObject claims)
    {
        var header = Base64Url(JsonSerializer.SerializeToUtf8Bytes(new { alg = "RS256", typ = "JWT", kid = keyId }));
        var payload = Base64Url(Encoding.UTF8.GetBytes(claims.ToJsonString()));
        var signature = key.SignData(Encoding.ASCII.GetBytes($"{header}.{payload}"), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        return $"{header}.{payload}.{Base64Url(signature)}";
    }

    static string Base64Url(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    static byte[] FromBase64Url(string text)
    {
        var padded = text.Replace('-', '+').Replace('_', '/');
        return Convert.FromBase64String(padded + new string('=', (4 - padded.Length % 4) % 4));
    }
}
