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
    }
}
