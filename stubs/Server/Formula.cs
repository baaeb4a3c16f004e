// Stand-in server: evaluates the fee rules of Data/calculators.json with System.Data's expression engine.
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PowerSnap.StandInServer;

public static class Formula
{
    static readonly Regex Token = new("'[^']*'|[A-Za-z_][A-Za-z0-9_]*", RegexOptions.Compiled);
    static readonly HashSet<string> Keywords = new(StringComparer.OrdinalIgnoreCase) { "IIF", "AND", "OR", "NOT", "TRUE", "FALSE" };

    /// <summary>
    /// Evaluates an expression such as "IIF(LoanAmount > 0, 250 + LoanAmount * 0.0015, 0)"; names are values (numbers, or
    /// text compared as 'Cash'), unknown names count as 0.
    /// </summary>
    public static object Evaluate(string expression, IReadOnlyDictionary<string, string> values)
    {
        var text = Token.Replace(expression, m =>
        {
            if (m.Value.StartsWith('\'') || Keywords.Contains(m.Value))
            {
                return m.Value;
            }
            if (!values.TryGetValue(m.Value, out var value) || string.IsNullOrWhiteSpace(value))
            {
                return "0";
            }
            return Number(value) is decimal number
                ? $"({number.ToString(CultureInfo.InvariantCulture)})"
                : $"'{value.Replace("'", "''")}'";
        });
        return new DataTable().Compute(text, null);
    }

    public static decimal Amount(string expression, IReadOnlyDictionary<string, string> values) =>
        Math.Round(Convert.ToDecimal(Evaluate(expression, values), CultureInfo.InvariantCulture), 2);

    /// <summary>
    /// A value as the app sends it ("300,000.00", "$1,200", "3%") read as a number, or null for text.
    /// </summary>
    public static decimal? Number(string value)
    {
        var plain = value?.Replace("$", "").Replace("%", "").Replace(",", "").Trim();
        return decimal.TryParse(plain, NumberStyles.Number, CultureInfo.InvariantCulture, out var number) ? number : null;
    }

    public static string Text(decimal amount) => amount.ToString("0.00", CultureInfo.InvariantCulture);
}
