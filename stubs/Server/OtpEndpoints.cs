// Stand-in server: one-time codes by SMS and email (SendOTP, VerifyOTP, GenerateEmailOtp, VerifyEmailOtp).
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public static class OtpEndpoints
{
    public static void Map(RouteGroupBuilder api, ServerState state)
    {
        api.MapPost("/SendOTP", (JsonObject request) =>
        {
            var mobile = Req.Str(Req.Body(request), "MobileNumber");
            if (Req.Key(mobile).Length < 10)
            {
                return Reply.PlainError("ERR_003", "Problem in sending one time password. Please confirm your mobile phone number and try again.");
            }
            state.Codes.Issue("OTP", mobile);
            return Reply.Plain(new { Status = true });
        });

        api.MapPost("/VerifyOTP", (JsonObject request) =>
        {
            var body = Req.Body(request);
            var refused = state.Codes.Check(Req.Str(body, "MobileNumber"), Req.Str(body, "Otp"));
            return refused == null ? Reply.Plain(new { Status = true }) : Reply.PlainError("ERR_004", refused);
        });

        api.MapPost("/GenerateEmailOtp", (JsonObject request) =>
        {
            var email = Req.Str(Req.Body(request)["UserInfo"], "EMail");
            if (string.IsNullOrWhiteSpace(email) || !email.Contains('@'))
            {
                return Reply.PlainError("ERR_005", "Please enter a valid email address.");
            }
            state.Codes.Issue("Email OTP", email);
            return Reply.Plain(new { Status = "true" });
        });

        // A right code marks the email of the user it belongs to as validated.
        api.MapPost("/VerifyEmailOtp", (JsonObject request) =>
        {
            var body = Req.Body(request);
            var info = body["UserInfo"];
            var email = Req.Str(info, "EMail");
            var refused = state.Codes.Check(email, Req.Str(body, "Otp"));
            if (refused != null)
            {
                return Reply.PlainError("ERR_004", refused);
            }
            lock (state.Lock)
            {
                var user = state.User(Req.Str(info, "UserId"));
                if (user != null)
                {
                    user["EMail"] = email;
                    user["EmailValidated"] = true;
                    user["EmailValidatedDateTime"] = DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            return Reply.Plain(new { Status = "true" });
        });
    }
}
