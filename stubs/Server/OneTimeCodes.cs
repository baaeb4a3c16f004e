// Stand-in server: one-time codes, printed on the console in place of the SMS and email they would be sent by.
using System.Collections.Concurrent;
using System.Security.Cryptography;

namespace PowerSnap.StandInServer;

public class OneTimeCodes
{
    static readonly ConcurrentDictionary<string, string> _last = new();
    readonly ConcurrentDictionary<string, (string Code, DateTime Expires)> _open = new();
    static readonly TimeSpan Lifetime = TimeSpan.FromMinutes(10);

    public static string Last(string phoneOrEmail) => _last.TryGetValue(Req.Key(phoneOrEmail), out var code) ? code : null;

    /// <summary>
    /// Issues a new six-digit code for the phone or email (the former one goes stale) and prints it.
    /// </summary>
    public string Issue(string label, string phoneOrEmail)
    {
        var key = Req.Key(phoneOrEmail);
        var code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
        _open[key] = (code, DateTime.UtcNow + Lifetime);
        _last[key] = code;
        Console.WriteLine($"{label} for {phoneOrEmail}: {code}");
        return code;
    }

    /// <summary>
    /// Null when the code is the open one for the phone or email (it is used up), else why it is refused.
    /// </summary>
    public string Check(string phoneOrEmail, string code)
    {
        var key = Req.Key(phoneOrEmail);
        if (!_open.TryGetValue(key, out var open) || open.Code != code?.Trim())
        {
            return "Your 6 digit one time password is not valid, please try again or choose Resend now to receive a new code.";
        }
        if (open.Expires < DateTime.UtcNow)
        {
            _open.TryRemove(key, out _);
            return "Your 6 digit one time password has expired, please choose Resend now to receive a new code.";
        }
        _open.TryRemove(key, out _);
        return null;
    }
}
