// Stand-in server: users and their devices (GetDeviceUserId, SaveDeviceId, UserDetailsSave, GetUserInfo).
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public static class UserEndpoints
{
    public static void Map(RouteGroupBuilder api, ServerState state)
    {
        // "ERR_001": the device is unknown; "ERR_002": the phone is unknown; "Duplicate": the phone is another user's.
        api.MapPost("/GetDeviceUserId", (JsonObject request) =>
        {
            var body = Req.Body(request);
            var deviceId = Req.Str(body, "DeviceId");
            var mobile = Req.Str(body, "MobileNo");
            lock (state.Lock)
            {
                var deviceUser = !string.IsNullOrEmpty(deviceId) && state.Devices.TryGetValue(deviceId, out var id) ? state.User(id) : null;
                if (!string.IsNullOrEmpty(mobile))
                {
                    var phoneUser = state.UserByPhone(mobile);
                    if (phoneUser == null)
                    {
                        return Reply.Wrapped(new { UserId = "ERR_002", UserCode = "", PhoneNo = mobile });
                    }
                    if (deviceUser != null && deviceUser != phoneUser)
                    {
                        return Reply.Wrapped(new { UserId = Req.Str(phoneUser, "UserId"), UserCode = "Duplicate", PhoneNo = mobile });
                    }
                    return Reply.Wrapped(DeviceUser(phoneUser));
                }
                return deviceUser == null
                    ? Reply.Wrapped(new { UserId = "ERR_001", UserCode = "", PhoneNo = "" })
                    : Reply.Wrapped(DeviceUser(deviceUser));
            }
        });

        api.MapPost("/SaveDeviceId", (JsonObject request) =>
        {
            var userId = Req.Str(Req.Header(request), "UserId");
            var deviceId = Req.Str(Req.Body(request), "DeviceId");
            lock (state.Lock)
            {
                if (state.User(userId) == null || string.IsNullOrEmpty(deviceId))
                {
                    return Reply.Wrapped(new { Status = "Unknown user or device" });
                }
                state.Devices[deviceId] = userId;
                return Reply.Wrapped(new { Status = "Device Id saved successfully" });
            }
        });

        // Creates the user when it has no known UserId, else updates it with the values sent; answers with the user as stored.
        api.MapPost("/UserDetailsSave", (JsonObject request, HttpRequest http) =>
        {
            if (Req.Body(request)["UserInfo"] is not JsonObject info)
            {
                return Reply.Wrapped(new { UserInfo = new { UserCode = "Error:0000" } });
            }
            lock (state.Lock)
            {
                var userId = Req.Str(info, "UserId");
                var user = state.User(userId);
                if (user == null)
                {
                    userId = state.NewUserId();
                    user = new JsonObject { ["UserId"] = userId, ["UserCode"] = "PS" + userId };
                    state.Users[userId] = user;
                }
                foreach (var (name, value) in info)
                {
                    if (value != null && name is not ("UserId" or "UserCode"))
                    {
                        user[name] = value.DeepClone();
                    }
                }
                SavePicture(state, http, user, "ProfilePic", "isPictureDeleted", "ProfilePictureUrl", "profile");
                SavePicture(state, http, user, "CompanyLogoPic", "isCompanyLogoDeleted", "CompanyLogoPictureUrl", "logo");
                return Reply.Wrapped(new { UserInfo = user });
            }
        });

        // The user as stored, with the URLs of its pictures as the app shows them (a default one where none was uploaded).
        api.MapPost("/GetUserInfo", (JsonObject request, HttpRequest http) =>
        {
            var userId = Req.Str(Req.Header(request), "UserId");
            if (string.IsNullOrEmpty(userId))
            {
                userId = Req.Str(Req.Body(request)["UserInfo"], "UserId");
            }
            lock (state.Lock)
            {
                var user = state.User(userId);
                if (user == null)
                {
                    return Reply.Wrapped(new { });
                }
                var info = (JsonObject)user.DeepClone();
                info["ProfilePic"] = Req.Str(user, "ProfilePictureUrl") ?? $"{Req.Origin(http)}/api/pictures/default/profile";
                info["CompanyLogoPic"] = Req.Str(user, "CompanyLogoPictureUrl") ?? $"{Req.Origin(http)}/api/pictures/default/logo";
                return Reply.Wrapped(new { UserInfo = info });
            }
        });

        api.MapGet("/pictures/{userId}/{kind}", (string userId, string kind) =>
        {
            lock (state.Lock)
            {
                return state.Pictures.TryGetValue($"{userId}/{kind}", out var bytes)
                    ? Results.File(bytes, "image/jpeg")
                    : Results.NotFound();
            }
        });
    }

    static object DeviceUser(JsonObject user) =>
        new { UserId = Req.Str(user, "UserId"), UserCode = Req.Str(user, "UserCode"), PhoneNo = Req.Str(user, "Phone") };

    /// <summary>
    /// Keeps an uploaded base64 picture and answers its URL; a deleted flag "Y" drops it.
    /// </summary>
    static void SavePicture(ServerState state, HttpRequest http, JsonObject user, string upload, string deleted, string url, string kind)
    {
        var key = $"{Req.Str(user, "UserId")}/{kind}";
        var data = Req.Str(user, upload);
        user.Remove(upload);
        if (Req.Str(user, deleted) == "Y")
        {
            state.Pictures.Remove(key);
            user.Remove(url);
        }
        else if (!string.IsNullOrEmpty(data))
        {
            var comma = data.IndexOf(',');
            state.Pictures[key] = Convert.FromBase64String(comma >= 0 ? data[(comma + 1)..] : data);
            user[url] = $"{Req.Origin(http)}/api/pictures/{key}";
        }
        user.Remove(deleted);
    }
}
